/*
 * Module that, on awake, queues shared fonts and sound clips on the resource holder and then loads
 * them synchronously. It also sets the default button click sound that UpgradeHandler plays on
 * each upgrade click.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class CommonResModule : AbstractModule
	{
		private string[] Shders = new string[]{
			"ColorBlend",
			"WaterWave"
		};

		public CommonResModule(){}

		protected override void OnComAwake(){
			TSingleton<ResHolder>.S.AddRes("LTYPEB");
			TSingleton<ResHolder>.S.AddRes("Orbitron Bold");
			TSingleton<ResHolder>.S.AddRes("Orbitron Light");

			HolderCommondAudio();

			// Runs after every AddRes call, so all queued fonts and sounds are loaded before the
			// module finishes awaking.
			TSingleton<ResHolder>.S.loader.LoadSync();
		}

		private void HolderCommondAudio(){
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_MONEY,string.Empty));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DRY, string.Empty));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_CLICK0, string.Empty));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_CLICK1, string.Empty));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_CLICK2, string.Empty));
            TSingleton<ResHolder>.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_BUTTON_CLICK, string.Empty));
            // Uses the same constant as the last queued clip, so the default click sound is among
            // the loaded resources.
            SoundButton.defaultClickSound = TDConstTable.QueryString<ConstType>(ConstType.SOUND_BUTTON_CLICK, string.Empty);
        }
	}
}
