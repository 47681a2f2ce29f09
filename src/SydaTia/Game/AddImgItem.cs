/*
 * Keeps an add-cow button that sends the OpenCowField event when clicked. It hides itself once the
 * farm's milking group level count reaches the cow table's row count.
 */
using UnityEngine;
using SydaTia.Game;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class AddImgItem : MonoBehaviour
    {
        [SerializeField]
        Button m_btn;

        /// <summary>
        /// Must be called before clicks do anything, and each call adds one more listener.
        /// </summary>
        public void Init()
        {
            m_btn.onClick.AddListener(OpenAddCowPanel);
        }

        private void Update()
        {
            // Once the object is inactive, Update stops running, and nothing here shows it again.
            if (DataClassHandler<GameData>.data.farmData.milkingGroupLvls.Count >= TDCowsTable.count)
            {
                gameObject.SetActive(false);
            }
        }

        private void OpenAddCowPanel()
        {
            TSingleton<EventSystem>.S.Send(EventID.OpenCowField);
        }
    }
}
