/*
 * Builds new names for replay (.w3g) files from user templates, renames the files on disk, and
 * stores the template settings as one delimited string. A replay is parsed, and each player is
 * rendered through the player template. Players are joined into teams, teams into the teams text,
 * and that text plus map, version, length and date fill the replay template. Execute walks a
 * folder, optionally recursively, and RenameFile applies the result to each file. GetOptions,
 * Save, LoadFromFile and SaveToFile round-trip the six settings through ToStringFormat and
 * FromStringFormat.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;
using Obmevia.War3Share.Client.DAL;
using System.IO;
using System.Text.RegularExpressions;

namespace Obmevia.War3Share.Client
{
    internal class RenameOptions
    {
        /// <summary>
        /// Separator between the six stored settings. It is passed to Regex.Split, where # has no
        /// special meaning, so it matches literally. A template or joiner that itself contained six
        /// # signs would split into extra fields and shift every later setting.
        /// </summary>
        private const string cat = "######";

        /// <summary>
        /// Player text; the placeholders &lt;name&gt;, &lt;race&gt;, &lt;raceshort&gt;,
        /// &lt;color&gt;, &lt;apm&gt; and &lt;handicap&gt; are replaced in GetPlayerString.
        /// </summary>
        private string playerTemplate;
        /// <summary>
        /// Joiners placed between players of one team and between teams; nothing is added after the
        /// last entry.
        /// </summary>
        private string playerCat;
        private string teamCat;
        /// <summary>
        /// Whole-name text; &lt;teams&gt;, &lt;map&gt;, &lt;version&gt;, &lt;length&gt; and
        /// &lt;date&gt; are replaced in GetReplayString, and the .w3g extension is added by
        /// RenameFile.
        /// </summary>
        private string replayTemplate;
        /// <summary>
        /// When set, winning teams are listed first and losing teams last.
        /// </summary>
        private bool winnerFirst;
        /// <summary>
        /// When set, Execute also descends into every subfolder.
        /// </summary>
        private bool subDirIncluded;

        public string PlayerTemplate
        {
            get { return playerTemplate; }
            set { playerTemplate = value; }
        }
        public string PlayerCat
        {
            get { return playerCat; }
            set { playerCat = value; }
        }
        public string TeamCat
        {
            get { return teamCat; }
            set { teamCat = value; }
        }
        public string ReplayTemplate
        {
            get { return replayTemplate; }
            set { replayTemplate = value; }
        }
        public bool WinnerFirst
        {
            get { return winnerFirst; }
            set { winnerFirst = value; }
        }
        public bool SubDirIncluded
        {
            get { return subDirIncluded; }
            set { subDirIncluded = value; }
        }

        /// <summary>
        /// Substitutes each placeholder with this player's values; any other text in the template
        /// stays as typed. APM is truncated by the int cast, so 187.9 becomes 187.
        /// </summary>
        private string GetPlayerString(Player player)
        {
            string result = playerTemplate;
	        result = result.Replace("<name>",player.Name);
	        result = result.Replace("<race>",player.Race.ToString());
	        result = result.Replace("<raceshort>",player.GetShortRace());
	        result = result.Replace("<color>",player.Color.ToString());
	        result = result.Replace("<apm>",((int)player.Apm).ToString());
	        result = result.Replace("<handicap>",player.Handicap.ToString());
	        return result;
        }

        /// <summary>
        /// Joins rendered players with playerCat only between entries, so players A and B with the
        /// defaults give "A(x)+B(y)". An empty team gives an empty string.
        /// </summary>
        private string GetTeamString(Team team)
        {
            string result = string.Empty;
	        for(int i = 0; i < team.Players.Count; i++)
	        {
		        result += GetPlayerString(team.Players[i]);
		        if(i != team.Players.Count - 1)
		        {
			        result += playerCat;
		        }
	        }
	        return result;
        }

        /// <summary>
        /// Renders all game teams joined by teamCat; a two-against-one game with the defaults gives
        /// "A(x)+B(y)-vs-C(z)".
        /// </summary>
        private string GetTeamsString(Replay replay)
        {
            string result = string.Empty;
	        List<Team> teams = replay.GameTeams;
	        // Sort is called on the list GameTeams returned, not on a copy made here.
	        if(winnerFirst)
	        {
                // Ranks winners first, losers last and any other result in between. List.Sort is
                // not stable, so teams of equal rank may come out in any order.
                teams.Sort(delegate(Team a, Team b)
                { 
                    if (a.Result == PlayResult.Winner && b.Result != PlayResult.Winner)
                    {
                        return -1;
                    }
                    else if (a.Result != PlayResult.Winner && b.Result == PlayResult.Winner)
                    {
                        return 1;
                    }
                    else if (a.Result == PlayResult.Loser && b.Result != PlayResult.Loser)
                    {
                        return 1;
                    }
                    else if (a.Result != PlayResult.Loser && b.Result == PlayResult.Loser)
                    {
                        return -1;
                    }
                    else
                    { 
                        return 0;
                    }
                });
                    
	        }
	        for(int i = 0; i < teams.Count; i++)
	        {
		        Team team = teams[i];
		        result += GetTeamString(team);
		        if(i != teams.Count - 1)
		        {
			        result += teamCat;
		        }
	        }
	        return result;
        }

        /// <summary>
        /// Parses the file and renders its name. The listed I/O, access and parser failures are
        /// logged and turned into null, which RenameFile treats as leaving the file alone; other
        /// exceptions still propagate.
        /// </summary>
        public string GetReplayString(string filePath)
        {
            try
            {
                ReplayParser replayParser = new ReplayParser(filePath);
                Replay replay = replayParser.Parse();
                return GetReplayString(replay);
            }
            catch (IOException ex)
            {
                Logger.Instance.Exception(ex);
            }
            catch (ContractBrokenException ex)
            {
                Logger.Instance.Exception(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance.Exception(ex);
            }            
            catch (W3gParserException ex)
            {
                Logger.Instance.Exception(ex);
            }
            return null;
        }

        /// <summary>
        /// Fills the replay template. &lt;version&gt; gets a "1." prefix, so version 24 yields
        /// "1.24", and &lt;length&gt; is formatted by ReplayHelper.
        /// </summary>
        public string GetReplayString(Replay replay)
        {
            try
            {
	            string result = replayTemplate;
	            result = result.Replace("<teams>", GetTeamsString(replay));
	            result = result.Replace("<map>", replay.Map.GetName());
	            result = result.Replace("<version>", "1." + replay.Version);
	            result = result.Replace("<length>", ReplayHelper.TimeSpan2FileName(replay.GameLength));
	            // MinValue marks that no usable date exists. It stays when the Date entry is
	            // absent or DateTime.Parse rejects it, and that triggers the fallback below.
	            DateTime gameDate = DateTime.MinValue;
	            if(replay.CustomData.ContainsKey("Date"))
	            {
		            try
		            {
			            gameDate = DateTime.Parse(replay.CustomData["Date"]);
		            }
		            catch(FormatException)
		            {
		            }
                    catch (ArgumentException)
                    {
                    }
	            }
	            if(gameDate == DateTime.MinValue)
	            {
                    // Falls back to the creation time of the replay file.
                    FileInfo fi = new FileInfo(replay.FileName);
                    gameDate = fi.CreationTime;
	            }
	            // Year, month and day as two digits each, so names sort by date when the template
	            // starts with <date>.
	            result = result.Replace("<date>",gameDate.ToString("yyMMdd"));
	            //去掉非法字符
                
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    result = result.Replace(c, '_');
                }
                return result;
            }
            catch (W3gParserException ex)
            {
                Logger.Instance.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Renames every .w3g file in dir, and in all subfolders recursively when subDirIncluded is
        /// set. It returns how many files were moved, and a missing folder gives 0.
        /// </summary>
        public int Execute(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return 0;
            }
            int result = 0;
            // The file list is fixed before renaming starts. Renamed files keep the .w3g extension
            // in the same folder, so they are not visited a second time.
            string[] files = Directory.GetFiles(dir, "*.w3g");
            foreach (string file in files)
            {
                result += RenameFile(file);
            }
            if (subDirIncluded)
            {
                string[] dirs = Directory.GetDirectories(dir);
                foreach (string d in dirs)
                {
                    result += Execute(d);
                }
            }
            return result;
        }

        /// <summary>
        /// Raised before each file is parsed, so a caller can show progress.
        /// </summary>
        public event EventHandler<RenamingEventArgs> RenamingFile;

        /// <summary>
        /// Returns 1 if the file was moved. It returns 0 if the file could not be parsed or already
        /// has its target name.
        /// </summary>
        public int RenameFile(string file)
        {
            if (RenamingFile != null)
            {
                RenamingFile(this, new RenamingEventArgs(file));
            }
            string currentDir = Path.GetDirectoryName(file);
            string newFileNameOnly = GetReplayString(file);
            // Built before the null check; when parsing failed, this value is not used.
            string newFullFileName = Path.Combine(currentDir, newFileNameOnly + ".w3g");
            if (newFileNameOnly != null && file != newFullFileName)
            {
                // On a clash with another file, _1, _2 and so on are appended: if X.w3g exists,
                // X_1.w3g is tried, then X_2.w3g. The loop also stops when the candidate equals
                // the current file, so a file already named X_1.w3g keeps its name.
                int i = 1;
                while (File.Exists(newFullFileName) && newFullFileName != file)
                {
                    newFullFileName = Path.Combine(currentDir, string.Format("{0}_{1}.w3g", newFileNameOnly, i));
                    i++;
                }
                if (file != newFullFileName)
                {
                    Logger.Instance.Info("Performing auto rename: from {0} to {1}", file, newFullFileName);
                    File.Move(file, newFullFileName);
                    return 1;
                }
            } 
            return 0;
        }

        public RenameOptions() { }
        /// <summary>
        /// Writes the six settings in a fixed order separated by cat. The booleans come out as True
        /// or False, which FromStringFormat reads back, and this order must match the indexes used
        /// there.
        /// </summary>
        private string ToStringFormat()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(playerTemplate);
            sb.Append(cat);
            sb.Append(playerCat);
            sb.Append(cat);
            sb.Append(teamCat);
            sb.Append(cat);
            sb.Append(replayTemplate);
            sb.Append(cat);
            sb.Append(winnerFirst);
            sb.Append(cat);
            sb.Append(subDirIncluded);
            return sb.ToString();
        }
        private static RenameOptions GetDefaultOption()
        {
            RenameOptions result = new RenameOptions();
            result.playerTemplate = "<name>(<raceshort>)";
            result.playerCat = "+";
            result.teamCat = "-vs-";
            result.replayTemplate = "<date>-<teams>@<map>";
            result.winnerFirst = false;
            result.subDirIncluded = false;
            return result;
        }
        /// <summary>
        /// Null or empty input gives null. Shorter input fills only the leading settings and leaves
        /// the rest at null or false.
        /// </summary>
        private static RenameOptions FromStringFormat(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }
            string[] parts = Regex.Split(source, cat);
            RenameOptions result = new RenameOptions();
            if (parts.Length > 0)
            {
                result.playerTemplate = parts[0];
            }
            if (parts.Length > 1)
            {
                result.playerCat = parts[1];
            }
            if (parts.Length > 2)
            {
                result.teamCat = parts[2];
            }
            if (parts.Length > 3)
            {
                result.replayTemplate = parts[3];
            }
            if (parts.Length > 4)
            {
                try
                {
                    // Only "True" or "False", in any case, will parse. Any other text gives false.
                    result.winnerFirst = Convert.ToBoolean(parts[4]);
                }
                catch (FormatException)
                {
                    result.winnerFirst = false;
                }
            }
            if (parts.Length > 5)
            {
                try
                {
                    result.subDirIncluded = Convert.ToBoolean(parts[5]);
                }
                catch (FormatException ex)
                {
                    Logger.Instance.Exception(ex);
                    result.subDirIncluded = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the string kept in ClientSettings and falls back to the defaults when that string
        /// is null or empty.
        /// </summary>
        public static RenameOptions GetOptions()
        {
            RenameOptions result = FromStringFormat(ClientSettings.RenameOptions);
            if (result == null)
            {
                result = GetDefaultOption();
            }
            return result;
        }
        /// <summary>
        /// Reads the whole file as UTF-8 and parses it. An empty file gives null, and file errors
        /// propagate to the caller.
        /// </summary>
        public static RenameOptions LoadFromFile(string fileName)
        {
            using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read), Encoding.UTF8))
            {
                string content = reader.ReadToEnd();
                return FromStringFormat(content);
            }
        }
        /// <summary>
        /// Stores the settings in ClientSettings, where GetOptions reads them back.
        /// </summary>
        public void Save()
        {
            ClientSettings.RenameOptions = ToStringFormat();
        }
        /// <summary>
        /// FileMode.Create overwrites an existing file.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write), Encoding.UTF8))
            {
                sw.Write(ToStringFormat());
            }
        }
    }
}
