/*
 * Converts update information between an UpgradeInfo object and a line-based text form. Lines
 * starting with "--" carry metadata: time, version, description, or otherwise a feature. All other
 * lines are tab-separated file entries. FromString reads line by line into one UpgradeInfo.
 * ToString writes features, then the optional description, version, time and files, in a layout
 * that FromString reads back.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Obmevia.War3Share.Utility
{
    public static class UpdateInfoFormat
    {
        /// <summary>
        /// Every tagged prefix also starts with this one, so the specific tags must be tested
        /// before falling back to a plain feature line.
        /// </summary>
        private static readonly string metaStart = @"--";
        private static readonly string timeStart = @"--[time]";
        private static readonly string versionStart = @"--[version]";
        private static readonly string descriptionStart = @"--[description]";

        public static UpgradeInfo FromString(string source)
        {
            var retval = new UpgradeInfo();

            // A file row is name, dotted version, byte size and url, separated by tabs; for
            // example "a.dll\t1.2.0\t300\tx/a.dll" gives name a.dll, version 1.2.0, size 300 and
            // url x/a.dll.
            var regex = new Regex(@"^(?'file'.+)\t(?'version'[\d.]+)\t(?'size'\d+)\t(?'url'.+?)$");
            var sr = new StringReader(source);
            while (true)
            {
                var line = sr.ReadLine();
                if (line == null)
                {
                    break;
                }

                // Tag order decides the kind of row: "--[time]x" sets the time, "--[version]x" the
                // version, "--[description]x" the description, and any other "--x" adds feature
                // "x". Parse failures in time or version throw.
                if (line.StartsWith(metaStart))
                {
                    // meta row
                    if (line.StartsWith(timeStart))
                        retval.ReleaseTime = DateTime.Parse(line.Substring(timeStart.Length));
                    else if (line.StartsWith(versionStart))
                        retval.Version = new Version(line.Substring(versionStart.Length));
                    else if (line.StartsWith(descriptionStart))
                        retval.Description = line.Substring(descriptionStart.Length);
                    else
                        retval.Features.Add(line.Substring(metaStart.Length));
                }
                else
                {
                    // file row
                    var match = regex.Match(line);
                    // Rows that match neither the meta prefix nor the file pattern, blank lines
                    // included, are skipped without error.
                    if (match.Success)
                    {
                        var f = new UpgradeFile();
                        f.Name = match.Groups["file"].Value;
                        f.Size = int.Parse(match.Groups["size"].Value);
                        f.Url = match.Groups["url"].Value;
                        f.Version = new Version(match.Groups["version"].Value);

                        retval.Files.Add(f);
                    }
                }
            }

            return retval;
        }

        public static String ToString(UpgradeInfo info)
        {
            var sb = new StringBuilder();
            foreach (var feature in info.Features)
            {
                // Features go out with only the bare prefix, so FromString reads them back as
                // features.
                sb.AppendLine(String.Format("{0}{1}", metaStart, feature));
            }
            if (!String.IsNullOrEmpty(info.Description))
            {
                sb.AppendLine(String.Format("{0}{1}", descriptionStart, info.Description));
            }
            sb.AppendLine(String.Format("{0}{1}", versionStart, info.Version));
            // ReleaseTime is written and parsed with the current culture's default format, so the
            // text round-trips only when both sides use the same culture.
            sb.AppendLine(String.Format("{0}{1}", timeStart, info.ReleaseTime));

            foreach (var f in info.Files)
            {
                sb.AppendLine(String.Format("{0}\t{1}\t{2}\t{3}", f.Name, f.Version, f.Size, f.Url));
            }

            return sb.ToString();
        }
    }
}
