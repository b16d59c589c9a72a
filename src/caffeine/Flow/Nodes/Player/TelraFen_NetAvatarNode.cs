/*
 * Outputs data about one NetAvatar in the scene: its name, color, ID, head and hand models, and
 * name text object. Init binds one getter per output, and GetDelegate picks a getter by field
 * name, returning null for unknown names. Each getter calls InitializeAvatar until initialized is
 * set, then returns the avatar's value, or a default when none was found. The avatar is this
 * client's own when local is set, or otherwise the one whose ID equals the connected avatarID
 * input.
 */
using System;
using XNode;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Caffeine.Flow.Nodes.Player
{
    [Node.CreateNodeMenu("Flow/Networking/Net Avatar")]
    public class TelraFen_NetAvatarNode : TelraFen_Node
    {
        /// <summary>
        /// Assigned only on a match, so a later search that finds nothing keeps the previous
        /// avatar.
        /// </summary>
        private NetAvatar avatar;
        /// <summary>
        /// Only a local match sets this flag. The ID path leaves it false, so every read re-reads
        /// avatarID and searches again, following changes to the input.
        /// </summary>
        private bool initialized = false;
        public bool local;

        /// <summary>
        /// The avatarID input differs from the AvatarID output only by case. It is hidden in the
        /// inspector while local is set.
        /// </summary>
        [Node.Input(backingValue = Node.ShowBackingValue.Never, typeConstraint = Node.TypeConstraint.Strict, dynamicPortList = false, connectionType = Node.ConnectionType.Override)]
        [ShowIf("@!local")]
        public int avatarID;

        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public string AvatarName;
        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public Color AvatarColor;
        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public int AvatarID;
        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public GameObject AvatarHead;
        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public GameObject AvatarRightHand;
        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public GameObject AvatarLeftHand;
        [Node.Output(backingValue = Node.ShowBackingValue.Never)]
        public GameObject AvatarNameText;
        private Func<string> _name;
        private Func<Color> _color;
        private Func<int> _id;
        private Func<GameObject> _head;
        private Func<GameObject> _rHand;
        private Func<GameObject> _lHand;
        private Func<GameObject> _nameText;

        protected override void Init()
        {
            _name = Name;
            _color = Color;
            _id = ID;
            _head = Head;
            _rHand = RHand;
            _lHand = LHand;
            _nameText = NameText;
        }

        /// <summary>
        /// The case labels must match the output field names exactly; a renamed field would get
        /// null here.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (fieldName)
            {
                case "AvatarName":
                    return _name;
                case "AvatarColor":
                    return _color;
                case "AvatarID":
                    return _id;
                case "AvatarHead":
                    return _head;
                case "AvatarRightHand":
                    return _rHand;
                case "AvatarLeftHand":
                    return _lHand;
                case "AvatarNameText":
                    return _nameText;
            }
            return null;
        }

        private string Name()
        {
            if (!initialized) InitializeAvatar();
            // Unity's object test is also false for a destroyed avatar, so a removed player gives
            // the default values.
            if (avatar)
            {
                return avatar.playerName;
            }
            return null;
        }

        private Color Color()
        {
            if (!initialized) InitializeAvatar();
            if (avatar)
            {
                return avatar.playerColor;
            }
            // An all-zero Color, which is transparent black.
            return new Color();
        }

        private int ID()
        {
            if (!initialized) InitializeAvatar();
            if (avatar)
            {
                return avatar.ID;
            }
            return 0;
        }

        private GameObject Head()
        {
            if (!initialized) InitializeAvatar();
            if (avatar)
            {
                return avatar.HeadModel;
            }
            return null;
        }

        private GameObject RHand()
        {
            if (!initialized) InitializeAvatar();
            if (avatar)
            {
                return avatar.RightHandModel;
            }
            return null;
        }

        private GameObject LHand()
        {
            if (!initialized) InitializeAvatar();
            if (avatar)
            {
                return avatar.LeftHandModel;
            }
            return null;
        }

        private GameObject NameText()
        {
            if (!initialized) InitializeAvatar();
            if (avatar)
            {
                return avatar.AvatarName;
            }
            return null;
        }

        public void InitializeAvatar()
        {
            bool isAvatarIDConnected = GetInputPort("avatarID").IsConnected;
            // When local is set, the input is ignored even if it is connected.
            if (isAvatarIDConnected && !local)
            {
                avatarID = GetInputValue("avatarID", avatarID);
            }

            // Only active NetAvatar objects are found, in no set order. If several share an ID or
            // report isMine, which one gets picked is not fixed.
            NetAvatar[] avatars = GameObject.FindObjectsByType<NetAvatar>(FindObjectsSortMode.None);
            foreach (NetAvatar a in avatars)
            {
                // Example: with local false and the avatarID input giving 3, scene avatars with
                // IDs 1 and 3 yield the second one. With no connection and local false, no branch
                // can match and avatar is left unchanged.
                if (isAvatarIDConnected && !local && avatarID == a.ID)
                {
                    avatar = a;
                    break;
                }
                else if (local && a.isMine)
                {
                    avatar = a;
                    initialized = true;
                    break;
                }
            }
        }
    }
}
