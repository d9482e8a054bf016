/*
 * A string-keyed collection that takes each key from the item's own Key property and adds an
 * add-or-replace setter.
 */
using System.Collections.ObjectModel;


namespace SelviNex.M3Utils
{
    public interface IKeyedItem
    {
        string Key { get; set; }
    }

    public class KeyedItemCollection<T> : KeyedCollection<string, T> where T : IKeyedItem
    {
        public KeyedItemCollection() { }

        protected override string GetKeyForItem(T keyedItem)
        {
            // Changing an item's Key while it is stored leaves the lookup under the old key.
            return keyedItem.Key;
        }

        public void SetItemByKey(string key, T keyedItem)
        {
            // Replaces the item in place, keeping its position, when the key exists; otherwise
            // appends it. Add throws if another item already has the new item's Key.
            int index = this.Contains(key) ? this.IndexOf(this[key]) : -1;
            if (index >= 0)
            {
                this.SetItem(index, keyedItem);
            }
            else
            {
                this.Add(keyedItem);
            }
        }
    }
}
