/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class CustomShaderFinder : MonoBehaviour
    {

    }
}
