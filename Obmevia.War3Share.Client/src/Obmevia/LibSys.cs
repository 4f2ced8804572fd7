/*
 * Collects the runtime type of each item in a sequence, in enumeration order, into an array.
 */
using System;
using System.Collections.Generic;

using Obmevia.War3Share.Client.DAL;
using System.Collections;

namespace Obmevia
{
    /// <summary>
    /// 声明杂项函数
    /// </summary>
    internal static class LibSys
    {
        public static Type[] GetTypes(IEnumerable Items)
        {
            List<Type> types = new List<Type>();

            foreach (object o in Items)
            {
                // A null item throws here, because GetType is called on it.
                types.Add(o.GetType());
            }

            return types.ToArray();
        }
    }
}
