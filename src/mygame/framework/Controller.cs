/*
 * Gives each type T one lazily created instance, stored in AllInstance under ins_c_ plus the type
 * name. Activator.CreateInstance needs T to have a public parameterless constructor.
 */
using UnityEngine;

namespace mygame.framework
{
    public class Controller<T>
    {
        public static T Instance
        {
            get
            {
                // The ins_c_ prefix keeps a controller apart from a model of the same type, which
                // Model<T> stores under ins_m_.
                string key = "ins_c_" + typeof(T).Name;
                if (AllInstance.Instance.Instances.ContainsKey(key) == false)
                {
                    AllInstance.Instance.Instances[key] = System.Activator.CreateInstance(typeof(T));
                }

                return (T)AllInstance.Instance.Instances[key];
            }
        }
    }
}
