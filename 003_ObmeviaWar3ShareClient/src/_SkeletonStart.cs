// SKELETON (compile only): replaced by the start (issue 7). Delete this file when the real classes exist.
using System;
using System.Drawing;

namespace Obmevia.War3Share.Client
{
    internal class AppParameters
    {
        public static AppParameters Instance { get { throw new NotImplementedException(); } }
        public string FileName { get { throw new NotImplementedException(); } }
        public bool Minimized { get { throw new NotImplementedException(); } }
    }

    internal static class SplashScreen
    {
        public static void SetStatus(string status) { throw new NotImplementedException(); }
        public static void CloseForm() { throw new NotImplementedException(); }
    }

    internal static class ReplayStarter
    {
        public static void StartGame() { throw new NotImplementedException(); }
        public static void WatchReplay(string file) { throw new NotImplementedException(); }
        public static void KillWar3Process() { throw new NotImplementedException(); }
        public static string GetMyCommandLine(string arg) { throw new NotImplementedException(); }
        public static string GetMyWatchCommandLine(string arg) { throw new NotImplementedException(); }
        public static string GetStartupCommandLine() { throw new NotImplementedException(); }
    }

    internal static class Program
    {
        [STAThread]
        static void Main(string[] args) { throw new NotImplementedException(); }
    }
}

namespace Obmevia.War3Share.Client.Properties
{
    internal static class Resources
    {
        internal static Icon war3share { get { return null; } }
        internal static Icon copy { get { return null; } }
        internal static Icon replay { get { return null; } }
        internal static Icon upgrade { get { return null; } }
        internal static Icon options { get { return null; } }
        internal static Icon map { get { return null; } }
        internal static Icon history { get { return null; } }
        internal static Icon desktop { get { return null; } }
        internal static Icon search { get { return null; } }
        internal static Icon help { get { return null; } }
        internal static Icon tft { get { return null; } }
        internal static Icon favorite { get { return null; } }
        internal static Icon note { get { return null; } }
        internal static Image watchreplays { get { return null; } }
        internal static Icon watched { get { return null; } }
        internal static Icon unwatched { get { return null; } }
        internal static Icon saved { get { return null; } }
        internal static Icon unsaved { get { return null; } }
        internal static Icon users { get { return null; } }
        internal static Image uploading { get { return null; } }
        internal static Image uploaded { get { return null; } }
        internal static Image downloading { get { return null; } }
        internal static Image downloaded { get { return null; } }
        internal static Image querying { get { return null; } }
        internal static Image none { get { return null; } }
        internal static Image OK { get { return null; } }
        internal static Icon unit { get { return null; } }
        internal static Icon research { get { return null; } }
        internal static Icon orders { get { return null; } }
        internal static Icon item { get { return null; } }
        internal static Icon hero { get { return null; } }
        internal static Icon building { get { return null; } }
        internal static Icon chat { get { return null; } }
        internal static Icon chart { get { return null; } }
        internal static Icon bar { get { return null; } }
        internal static string changes { get { return null; } }
        internal static Icon mydocument { get { return null; } }
        internal static Icon mycomputer { get { return null; } }
        internal static Icon folder { get { return null; } }
        internal static Icon floppy { get { return null; } }
        internal static Icon hd { get { return null; } }
        internal static Icon cd { get { return null; } }
        internal static string License { get { return null; } }
    }
}
