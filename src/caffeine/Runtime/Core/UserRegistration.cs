using UnityEngine;

using Caffeine.Runtime.Course;
using System;
using Newtonsoft.Json;
using Caffeine.Runtime.Core;

#if UNITY_EDITOR
using UnityEditor;
#endif
namespace Caffeine.Runtime.Core
{
    [Serializable]
    public class UserRegistration
    {
        public string firstName;
        public string lastName;
        public string companyName;
        public string email;
        public string password;
    }
}
