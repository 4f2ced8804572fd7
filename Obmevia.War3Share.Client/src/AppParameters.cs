/*
 * Turns the command line into one shared AppParameters object that the rest of the client reads
 * through Instance. Until Load runs, Instance holds a parse of an empty argument list, so there is
 * no file name and both flags are false. Load replaces that object and never changes it after.
 */
using System;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 命令行参数: 录像文件, 最小化启动(-min), 直接观看录像(-watch).
    /// </summary>
    internal class AppParameters
    {
        internal const string MinimizedOption = "-min";
        internal const string WatchOption = "-watch";

        /// <summary>
        /// An empty array rather than null, so the constructor's loop runs zero times and the
        /// defaults hold.
        /// </summary>
        private static AppParameters instance = new AppParameters(new string[0]);

        public static AppParameters Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Called once by Main before anything reads Instance.
        /// </summary>
        public static void Load(string[] args)
        {
            instance = new AppParameters(args);
        }

        private string fileName;
        private bool minimized;
        private bool watch;

        public AppParameters(string[] args)
        {
            foreach (string arg in args)
            {
                // Option matching ignores case; every other argument is taken as the file name, so
                // the last one wins, e.g. {"-MIN", "a.w3g", "b.w3g"} gives Minimized true and
                // FileName "b.w3g".
                if (string.Equals(arg, MinimizedOption, StringComparison.OrdinalIgnoreCase))
                    this.minimized = true;
                else if (string.Equals(arg, WatchOption, StringComparison.OrdinalIgnoreCase))
                    this.watch = true;
                else
                    this.fileName = arg;
            }
        }

        public string FileName
        {
            get { return this.fileName; }
        }

        public bool Minimized
        {
            get { return this.minimized; }
        }

        /// <summary>
        /// The replay in FileName is watched as soon as it is selected.
        /// </summary>
        public bool Watch
        {
            // "-watch" counts only when a file name was also given; on its own it is ignored.
            get { return this.watch && !string.IsNullOrEmpty(this.fileName); }
        }
    }
}
