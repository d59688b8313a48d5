using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace InsuranceHelper.Database
{
    /// <summary>
    /// 用户的默认设置 (打开方式, 渠道, 网址, 账号) in %LOCALAPPDATA%\Insurance\default.ini, one section per user.
    /// </summary>
    public class DefaultConfig
    {
        private const string OptionKey = "option.";
        private const string ChannelKey = "channel.";
        private const string UrlKey = "url.";
        private const string AccountKey = "account.";

        private readonly string manNo;

        // Every user's section, so saving one user keeps the others. Read again from the file before
        // each read and change, so no instance writes back what another changed or 清除默认 removed.
        private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

        public DefaultConfig(string manNo)
        {
            this.manNo = manNo ?? "";
        }

        /// <summary>
        /// The file the IE toolbar's 清除默认 deletes too.
        /// </summary>
        internal static string FilePath
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Insurance", "default.ini");
            }
        }

        /// <summary>
        /// "newTab", "newWindow", "IEToolBar", "IE", "defaultBrowser", or null when not set.
        /// </summary>
        public string GetDefaultOptionName(string compId)
        {
            return this.get(OptionKey + compId);
        }

        public void SetDefaultOption(string compId, string option)
        {
            this.set(OptionKey + compId, option);
        }

        public string GetDefaultChannelId(string compId)
        {
            return this.get(ChannelKey + compId);
        }

        public void SetDefaultChannel(string compId, string channelId)
        {
            this.set(ChannelKey + compId, channelId);
        }

        public void ClearDefaultChannel(string compId)
        {
            this.set(ChannelKey + compId, null);
        }

        public string GetDefaultUrlId(string channelId)
        {
            return this.get(UrlKey + channelId);
        }

        public void SetDefaultUrl(string channelId, string urlId)
        {
            this.set(UrlKey + channelId, urlId);
        }

        public void ClearDefaultUrl(string channelId)
        {
            this.set(UrlKey + channelId, null);
        }

        public string GetDefaultAccountId(string urlId)
        {
            return this.get(AccountKey + urlId);
        }

        public void SetDefaultAccount(string urlId, string accId)
        {
            this.set(AccountKey + urlId, accId);
        }

        public void ClearDefaultAccount(string urlId)
        {
            this.set(AccountKey + urlId, null);
        }

        /// <summary>
        /// Each set is saved at once; this writes the file as it stands.
        /// </summary>
        public void Save()
        {
            this.load();
            this.write();
        }

        private void write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in this.sections)
            {
                if (section.Value.Count == 0)
                {
                    continue;
                }
                sb.Append('[').Append(section.Key).Append(']').AppendLine();
                foreach (KeyValuePair<string, string> item in section.Value)
                {
                    sb.Append(item.Key).Append('=').Append(item.Value).AppendLine();
                }
                sb.AppendLine();
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// 清除默认: removes the file, every user's defaults with it.
        /// </summary>
        public void Delete()
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            this.sections.Clear();
        }

        private Dictionary<string, string> mine
        {
            get
            {
                Dictionary<string, string> values;
                if (!this.sections.TryGetValue(this.manNo, out values))
                {
                    values = new Dictionary<string, string>();
                    this.sections[this.manNo] = values;
                }
                return values;
            }
        }

        private string get(string key)
        {
            this.load();
            string value;
            return this.mine.TryGetValue(key, out value) ? value : null;
        }

        // Null or empty removes the key, so a cleared default reads as null. Saved at once: under
        // Mono the right menu closes (and saves) before a clicked item's CheckedChanged sets it.
        private void set(string key, string value)
        {
            this.load();
            if (string.IsNullOrEmpty(value))
            {
                this.mine.Remove(key);
            }
            else
            {
                this.mine[key] = value.Replace("\r", "").Replace("\n", "");
            }
            this.write();
        }

        private void load()
        {
            this.sections.Clear();
            if (!File.Exists(FilePath))
            {
                return;
            }
            Dictionary<string, string> current = null;
            foreach (string raw in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2);
                    if (!this.sections.TryGetValue(name, out current))
                    {
                        current = new Dictionary<string, string>();
                        this.sections[name] = current;
                    }
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current == null || eq <= 0)
                {
                    continue;
                }
                current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
    }
}
