/*
 * Keeps uploads that could not be sent in a per-user JSON file under local application data, to be
 * sent later. Every read and write goes to the file under one static lock, so all instances in the
 * process are serialized. Add and Remove reload the list, change it and write it back. An empty
 * list deletes the file, so a missing file and no pending uploads mean the same.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace InsuranceHelper
{
    /// <summary>
    /// 上传失败的数据, kept per user in %LOCALAPPDATA%\Insurance\cache_manNo.json until 批量上传 sends them.
    /// </summary>
    public class CacheData
    {
        /// <summary>
        /// Static, so instances for different users also wait on each other.
        /// </summary>
        private static readonly object locker = new object();

        private readonly string filePath;

        public CacheData(string manNo)
        {
            // A null manNo gives the name "cache_.json".
            string name = manNo ?? "";
            // Characters not allowed in file names become '_', e.g. "a/b" becomes "a_b".
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            this.filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Insurance", "cache_" + name + ".json");
        }

        /// <summary>
        /// Whether any upload waits.
        /// </summary>
        public bool CheckData()
        {
            return this.Load().Count > 0;
        }

        public List<Item> Load()
        {
            // The lock is reentrant, so Add and Remove can call Load while already holding it.
            lock (locker)
            {
                if (!File.Exists(this.filePath))
                {
                    return new List<Item>();
                }
                string json = File.ReadAllText(this.filePath, Encoding.UTF8);
                // A file whose JSON is null yields an empty list instead of null.
                return JsonConvert.DeserializeObject<List<Item>>(json) ?? new List<Item>();
            }
        }

        /// <summary>
        /// Keeps one upload; an item without Id or Time gets them here.
        /// </summary>
        public void Add(Item item)
        {
            lock (locker)
            {
                if (string.IsNullOrEmpty(item.Id))
                {
                    item.Id = Guid.NewGuid().ToString("N");
                }
                if (string.IsNullOrEmpty(item.Time))
                {
                    item.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                List<Item> items = this.Load();
                // An item with an Id already stored replaces the old one and moves to the end
                // instead of duplicating it.
                items.RemoveAll(x => x.Id == item.Id);
                items.Add(item);
                this.write(items);
            }
        }

        public void Remove(string id)
        {
            lock (locker)
            {
                List<Item> items = this.Load();
                // An unknown id leaves the file untouched.
                if (items.RemoveAll(x => x.Id == id) > 0)
                {
                    this.write(items);
                }
            }
        }

        private void write(List<Item> items)
        {
            if (items.Count == 0)
            {
                // Deleting rather than writing an empty array makes Load see no file and return an
                // empty list.
                File.Delete(this.filePath);
                return;
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(this.filePath));
            File.WriteAllText(this.filePath, JsonConvert.SerializeObject(items, Formatting.Indented), Encoding.UTF8);
        }

        /// <summary>
        /// One upload: the SOAP method and its arguments in order.
        /// </summary>
        public class Item
        {
            public string Id { get; set; }

            public string Title { get; set; }

            public string Time { get; set; }

            /// <summary>
            /// "save" or "saveMore".
            /// </summary>
            public string Method { get; set; }

            /// <summary>
            /// Positional: each entry matches the parameter of Method in that position.
            /// </summary>
            public string[] Args { get; set; }
        }
    }
}
