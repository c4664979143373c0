using System.Windows.Forms;

namespace GalbeRio.Runtime
{
    /// <summary>
    /// The four keys that stand for walking forward, backward and sideways in keyboard mode.
    /// </summary>
    internal class KeyboardDriver
    {
        public enum KEYS_TYPE { keys_Up, keys_Down, keys_Left, keys_Right }

        public struct Virtual_Keys
        {
            public Keys keys_Up;
            public Keys keys_Down;
            public Keys keys_Left;
            public Keys keys_Right;
        }

        public static Virtual_Keys virtual_keys = new Virtual_Keys { keys_Up = Keys.W, keys_Down = Keys.S, keys_Left = Keys.A, keys_Right = Keys.D };

        /// <summary>
        /// Stores key as the key of the given direction.
        /// </summary>
        public static void Set_Key(KEYS_TYPE type, Keys key)
        {
            if (type == KEYS_TYPE.keys_Up) virtual_keys.keys_Up = key;
            else if (type == KEYS_TYPE.keys_Down) virtual_keys.keys_Down = key;
            else if (type == KEYS_TYPE.keys_Left) virtual_keys.keys_Left = key;
            else virtual_keys.keys_Right = key;
        }

        /// <summary>
        /// The key's name cut to at most five letters so it fits on a button, for example
        /// "Space" stays "Space" and "ControlKey" becomes "Contr".
        /// </summary>
        public static string Keys_Name_Abridge(Keys key)
        {
            string name = key.ToString();
            return name.Length <= 5 ? name : name.Substring(0, 5);
        }
    }
}
