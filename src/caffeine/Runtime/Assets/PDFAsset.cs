/*
 * ScriptableObject that stores a PDF's raw bytes in a serialized private field.
 */
using UnityEngine;

namespace Caffeine.Runtime.Assets
{
    public class PDFAsset : ScriptableObject
    {
        [SerializeField] private byte[] _bytes;

        public byte[] Bytes
        {
            get => _bytes;
            set => _bytes = value;
        }
    }
}
