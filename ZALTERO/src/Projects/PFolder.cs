/*
 * Represents a named project folder that stores only the names of its items in a Set, not the
 * items themselves. The constructors seed that set from nothing, from a string array or from the
 * names of PItem objects, and the Add and Remove methods pass names straight to the Set.
 * Enumerating the folder yields those names as strings: the nested Enum unwraps the Key of each
 * DictionaryEntry that the Set's dictionary enumerator produces. The class is marked Serializable,
 * so its name and set are saved together.
 */
using System;
using System.Collections;
using ZALTERO.Collections;

namespace ZALTERO.Projects
{
    /// <summary>
    /// 工程的目录
    /// </summary>
    [Serializable]
    public class PFolder: IEnumerable
    {
        string name;
        /// <summary>
        /// Every constructor creates it with SetType.SortedSet, and its keys are the stored names.
        /// </summary>
        Set list;

        /// <summary>
        /// 新建一个工程目录。
        /// </summary>
        /// <param name="name">目录名称。</param>
        public PFolder(string name)
        {
            this.name = name;
            list = new Set(SetType.SortedSet);
        }

        /// <summary>
        /// 新建一个工程目录。
        /// </summary>
        /// <param name="name">目录名称。</param>
        /// <param name="shortcuts">快捷名称数组。</param>
        public PFolder(string name,string[] shortcuts)
        {
            this.name = name;
            // A string array is always an ICollection, so this cast yields null only when
            // shortcuts itself is null.
            list = new Set(shortcuts as System.Collections.ICollection,SetType.SortedSet);
        }

        /// <summary>
        /// 新建一个工程目录。
        /// </summary>
        /// <param name="name">目录名称。</param>
        /// <param name="items">内部项目的数组。</param>
        public PFolder(string name,PItem[] items)
        {
            this.name = name;
            list = new Set(SetType.SortedSet);
            // Only each item's name is kept, so later changes to those PItem objects do not reach
            // the folder.
            foreach(PItem item in items)
                this.Add(item.Name);
        }

        /// <summary>
        /// 获取和设置目录名称。
        /// </summary>
        public string Name
        {
            get{return name;}
            set{name = value;}
        }

        /// <summary>
        /// 获取所有快捷名称数组。
        /// </summary>
        /// <returns>快捷名称数组。</returns>
        public string[] GetShortcuts()
        {
            return Functions.ToStringArray(list.Keys);
        }

        public bool Contains(string itemName)
        {
            return this.list.Contains(itemName);
        }

        public int Count
        {
            get{return list.Count;}
        }

        /// <summary>
        /// 获取所有快捷名称的枚举。
        /// </summary>
        /// <returns>快捷名称的枚举。</returns>
        public IEnumerator GetEnumerator()
        {
            // The wrapper makes callers receive name strings instead of DictionaryEntry values.
            return new Enum(list.GetDictionaryEnumerator());
        }

        /// <summary>
        /// 添加一个新快捷。
        /// </summary>
        /// <param name="name">快捷名。</param>
        /// <returns></returns>
        public int Add(string name)
        {
            return list.Add(name);
        }

        public int Add(PItem item)
        {
            return list.Add(item.Name);
        }

        public int AddRange(string[] names)
        {
            return list.AddRange(names);
        }

        public int AddRange(PItem[] items)
        {
            // Adds the items one at a time and totals the values that Set.Add returns for each of
            // them.
            int add = 0;
            foreach(PItem item in items)
                add += list.Add(item.Name);
            return add;
        }

        /// <summary>
        /// 移除某快捷。
        /// </summary>
        /// <param name="name">快捷名称。</param>
        public void Remove(string name)
        {
            list.Remove(name);
        }

        public void RemoveRange(string[] names)
        {
            list.RemoveRange(names);
        }

        public override string ToString()
        {
            return name;
        }

        #region Enumerator

        /// <summary>
        /// Current casts each key to string; this holds because every add path in the folder
        /// inserts name strings.
        /// </summary>
        class Enum: IEnumerator
        {
            IDictionaryEnumerator de;

            public Enum(IDictionaryEnumerator de)
            {
                this.de = de;
            }

            public void Reset()
            {
                de.Reset();
            }

            public bool MoveNext()
            {
                return de.MoveNext();
            }

            public object Current
            {
                get
                {
                    return (string)((DictionaryEntry)de.Current).Key;
                }
            }
        }

        #endregion
    }
}
