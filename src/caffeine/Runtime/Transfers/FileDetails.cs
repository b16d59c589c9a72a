/*
 * File metadata reply; GetSize in API reads only contentLength.
 */
using System;
using UnityEngine;
namespace Caffeine.Runtime.Transfers
{
    [Serializable]
    public class FileDetails
    {
		public long contentLength;
		public string contentType;
		public DateTime lastModified;
	}
}
