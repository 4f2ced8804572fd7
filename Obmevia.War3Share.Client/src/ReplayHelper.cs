/*
 * Turns replay data into text: time spans for display and file names, custom notes to and from one
 * escaped string, and the tab-separated text of the player, hero, item, research and build-order
 * panels. The static helpers need no replay. The panel methods read the Replay given to the
 * constructor. Names in the hero, item, research and build-order panels pass through that replay's
 * GetItemName before they are printed. The panels are plain text with CR LF line ends, ready to
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 时间的显示格式, 备注的存储格式, 以及各面板"复制信息"的文本。
    /// </summary>
    internal class ReplayHelper
    {
        private readonly Replay replay;

        public ReplayHelper(Replay replay)
        {
            this.replay = replay;
        }

        /// <summary>
        /// 65 seconds give "01:05", 3725 seconds give "1:02:05".
        /// </summary>
        public static string TimeSpan2String(TimeSpan span)
        {
            // Hours come from TotalHours, so a day or more is not split out: 90000 seconds give
            // "25:00:00".
            if (span.TotalHours >= 1)
            {
                return string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
            }
            return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
        }

        /// <summary>
        /// For file names: 35 minutes 7 seconds give "35m07s".
        /// </summary>
        public static string TimeSpan2FileName(TimeSpan span)
        {
            // TotalMinutes is truncated and includes the hours, so 3725 seconds give "62m05s",
            // with no hour part.
            return string.Format("{0}m{1:00}s", (int)span.TotalMinutes, span.Seconds);
        }

        /// <summary>
        /// Every pair as "key=value;", with '\' escaping '\', '=' and ';' inside keys and values.
        /// </summary>
        public static string CustomDataToString(Dictionary<string, string> data)
        {
            StringBuilder sb = new StringBuilder();
            // Pairs come out in the dictionary's enumeration order, and a null value is written as
            // empty. Example: key "a=b" with value "c" gives "a\=b=c;".
            foreach (KeyValuePair<string, string> pair in data)
            {
                sb.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value)).Append(';');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the format that CustomDataToString writes. A backslash takes the next character
        /// literally. Example: "a\=b=c;" yields one pair, key "a=b" with value "c".
        /// </summary>
        public static Dictionary<string, string> CustomDataFromString(string s)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            // Null or empty text gives an empty dictionary rather than null.
            if (string.IsNullOrEmpty(s))
            {
                return data;
            }
            StringBuilder part = new StringBuilder();
            string key = null;
            for (int i = 0; i < s.Length; i++)
            {
                // A backslash that is the last character has no next character, so it falls to the
                // last branch and is kept as text.
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    part.Append(s[++i]);
                }
                else if (s[i] == '=' && key == null)
                {
                    // Only the first unescaped '=' of a pair ends the key; later ones fall through
                    // to the last branch and stay in the value.
                    key = part.ToString();
                    part.Length = 0;
                }
                else if (s[i] == ';' && key != null)
                {
                    // A repeated key overwrites the earlier value. A ';' seen before any '=' stays
                    // in the key text, and text after the last ';' is not added.
                    data[key] = part.ToString();
                    key = null;
                    part.Length = 0;
                }
                else
                {
                    part.Append(s[i]);
                }
            }
            return data;
        }

        /// <summary>
        /// The backslash is escaped first, so the backslashes added for '=' and ';' are not doubled
        /// again; null becomes empty.
        /// </summary>
        private static string Escape(string s)
        {
            return (s ?? string.Empty).Replace("\\", "\\\\").Replace("=", "\\=").Replace(";", "\\;");
        }

        /// <summary>
        /// 玩家面板的内容: 表头, 每个玩家一行(Tab分隔), 最后是观看者。
        /// </summary>
        public string GetPlayerInfoString()
        {
            // Both switches are read once, so the header and every row carry the same columns.
            bool dota = this.replay.HasDotaStatistics;
            bool showResult = ClientSettings.ShowPlayResult;
            StringBuilder sb = new StringBuilder("玩家\t控制者\t种族\t队伍\t生命值\t操作\t游戏时间\tAPM");
            if (dota)
            {
                sb.Append("\t杀将\t死亡\t杀怪\t反补");
            }
            if (showResult)
            {
                sb.Append("\t胜负");
            }
            sb.Append("\r\n");

            StringBuilder observers = new StringBuilder("观看者:");
            // Observers get no row; their names are gathered for the last line.
            foreach (Player p in this.replay.Players)
            {
                if (p.IsObserver)
                {
                    observers.AppendFormat(" {0},", p.Name);
                    continue;
                }
                // Handicap gets a percent sign, and {7:N} prints Apm in the current culture's
                // number format.
                sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}%\t{5}\t{6}\t{7:N}", p.Name, p.IsComputer ? "电脑" : "玩家",
                    p.Race, p.TeamNo, p.Handicap, p.Actions, TimeSpan2String(p.GetTime()), p.Apm);
                if (dota)
                {
                    sb.AppendFormat("\t{0}\t{1}\t{2}\t{3}", p.Kills, p.Death, p.CreepsKilled, p.Denies);
                }
                if (showResult)
                {
                    sb.Append('\t').Append(p.Result);
                }
                sb.Append("\r\n");
            }
            // TrimEnd drops the comma after the last name; with no observers the line is only the
            // label.
            sb.Append(observers.ToString().TrimEnd(','));
            return sb.ToString();
        }

        /// <summary>
        /// 英雄面板的树: 玩家, 英雄:等级, 技能:等级。
        /// </summary>
        public string GetHeroInfoString()
        {
            StringBuilder sb = new StringBuilder();
            // Each player line is followed by its heroes, indented two spaces, and each hero's
            // abilities, indented four, written as name:level.
            foreach (Player p in this.replay.GamePlayers)
            {
                sb.AppendFormat("{0}\r\n", p.Name);
                foreach (Hero h in p.Heroes.Items)
                {
                    sb.AppendFormat("  {0}:{1}\r\n", this.replay.GetItemName(h.Name), h.Level);
                    foreach (string id in h.GetAbilityNames())
                    {
                        sb.AppendFormat("    {0}:{1}\r\n", this.replay.GetItemName(id), h.GetAbilityLevel(id));
                    }
                }
            }
            return sb.ToString();
        }

        public string GetItemInfoString()
        {
            return this.GetCountsString(true);
        }

        public string GetResearchInfoString()
        {
            return this.GetCountsString(false);
        }

        /// <summary>
        /// 物品或研究面板: 每个玩家的名称和数量/等级。
        /// </summary>
        private string GetCountsString(bool items)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Player p in this.replay.GamePlayers)
            {
                // One layout serves both panels and only the collection differs: an indented
                // translated name, a tab, then the value the Units indexer gives for that key.
                Units units = items ? p.Items : p.Researches;
                sb.AppendFormat("{0}\r\n", p.Name);
                foreach (string key in units.Names)
                {
                    sb.AppendFormat("  {0}\t{1}\r\n", this.replay.GetItemName(key), units[key]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 建造顺序面板: 名称, 时间, 类型, 说明; 升级随建筑一起显示。
        /// </summary>
        public string GetBuildOrderString(ItemType types)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Player p in this.replay.GamePlayers)
            {
                sb.AppendFormat("{0}\r\n", p.Name);
                foreach (OrderItem item in p.BuildOrders)
                {
                    // Upgrades are matched against the Building flag, so asking for buildings also
                    // lists upgrades.
                    ItemType filter = item.Type == ItemType.Upgrade ? ItemType.Building : item.Type;
                    string type;
                    string op;
                    // types is a flag set; for example, Unit | Hero lists both kinds. An item
                    // whose type Describe does not handle is skipped even when its flag matches.
                    if ((types & filter) != ItemType.None && Describe(item, out type, out op))
                    {
                        sb.AppendFormat("  {0}\t{1}\t{2}\t{3}\r\n", this.replay.GetItemName(item.Name),
                            TimeSpan2String(item.GetTime()), type, op);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only Building, Hero, Unit and Upgrade tell a cancel from a start, and Hero also tells a
        /// revive from training. Any other type returns false with both outputs null.
        /// </summary>
        private static bool Describe(OrderItem item, out string type, out string op)
        {
            switch (item.Type)
            {
                case ItemType.Building:
                    type = "建筑";
                    op = item.IsCancel ? "取消建造" : "开始建造";
                    return true;
                case ItemType.Hero:
                    type = "英雄";
                    op = (item.IsCancel ? "取消" : "开始") + (item.IsRevive ? "复活" : "训练");
                    return true;
                case ItemType.Skill:
                    type = "技能";
                    op = "修炼技能";
                    return true;
                case ItemType.Item:
                    type = "物品";
                    op = "购买物品";
                    return true;
                case ItemType.Research:
                    type = "研究";
                    op = "开始研究";
                    return true;
                case ItemType.Unit:
                    type = "单位";
                    op = item.IsCancel ? "取消训练" : "开始训练";
                    return true;
                case ItemType.Upgrade:
                    type = "升级";
                    op = item.IsCancel ? "取消升级" : "开始升级";
                    return true;
                default:
                    type = null;
                    op = null;
                    return false;
            }
        }
    }
}
