/*
 * Gives a MonoBehaviour type a static Instance that Awake sets to the most recently awakened
 * component; it is null before any Awake and is not cleared when that component is destroyed.
 */
using UnityEngine;

namespace StartScene { 
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this as T;
        }
    }
}
