/*
 * Holds the shared dictionary in which Model<T> and Controller<T> keep their lazily created
 * instances, keyed by a prefix plus the type name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace mygame.framework
{
    sealed class AllInstance : Singleton<AllInstance>
    {
        public Dictionary<string, object> Instances;
        public string Desc = "存储所有单例";

        public AllInstance()
        {
            Instances = new Dictionary<string, object>(128);
        }
    }
}
