/*
 * Tree node for one place in a folder browser: a drive, a folder, a special folder (desktop, my
 * computer, my documents, the game's replay folder) or the favorites entry, which has no path. The
 * node kind decides the label, the icon index and how the path is found. LoadChildren lists
 * children lazily from the file system, once unless a refresh is asked, and each child is a
 * DirectoryTreeNode built from a directory path. TreatPathString gives paths a trailing backslash,
 * and the label and matching code rely on it.
 */
using System;
using System.Windows.Forms;
using Obmevia.War3Share.Client.Exceptions;
using Obmevia.War3Share.Client.DAL;
using System.IO;
using Obmevia.War3Share.Client.Properties;

namespace Obmevia.War3Share.Client.Controls
{
    class DirectoryTreeNode : TreeNode
    {
        /// <summary>
        /// False until the first LoadChildren call; LoadChildren(true) lists again whatever its
        /// value.
        /// </summary>
        bool childrenLoaded;

        /// <summary>
        /// Kept with a trailing backslash; null for favorites.
        /// </summary>
        string path;

        NodeType type;
        internal NodeType Type
        {
            get { return type; }
        }

        /// <summary>
        /// One image list shared by all nodes, created on the first GetImageList call.
        /// </summary>
        static ImageList list;

        private DirectoryTreeNode()
        {
            throw new NotImplementedException("should never be called.");
        }

        public DirectoryTreeNode(string directory)
        {
            // Paths from Directory.GetDirectories have no trailing backslash, so one is added
            // here; drive roots such as C:\ already end with one.
            path = TreatPathString(directory);

            // Only a drive root ends with a colon and a backslash, e.g. D:\ but not D:\Games\; its
            // drive type picks the node kind.
            if (path.EndsWith(":\\", StringComparison.Ordinal))
            {
                DriveInfo d = new DriveInfo(path);
                switch (d.DriveType)
                {
                    case DriveType.CDRom:
                        type = NodeType.CD;
                        break;
                    case DriveType.Fixed:
                        type = NodeType.HardDisk;
                        break;
                    case DriveType.Removable:
                        type = NodeType.Floppy;
                        break;
                    // Network, RAM and other drive types throw; the My Computer listing logs these
                    // and leaves the drive out.
                    default:
                        throw new ClientException("Unknown disk type");
                }
            }
            else
            {
                type = NodeType.Folder;
            }

            CommonConstruction();
        }

        /// <summary>
        /// Builds a top-level node whose path follows from its kind; a kind that needs an explicit
        /// path, such as a folder or a drive, throws.
        /// </summary>
        public DirectoryTreeNode(NodeType type)
        {
            this.type = type;
            switch (type)
            {
                case NodeType.Desktop:
                    path = TreatPathString(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    break;
                case NodeType.MyComputer:
                    path = TreatPathString(Environment.GetFolderPath(Environment.SpecialFolder.MyComputer));
                    break;
                case NodeType.MyDocuments:
                    path = TreatPathString(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                    break;
                case NodeType.ReplaysFolder:
                    // Relative to the configured game folder in ClientSettings.War3Path.
                    path = TreatPathString(Path.Combine(ClientSettings.War3Path, "replay"));
                    break;
                case NodeType.Favorites:
                    // The saved replays have no folder: the path stays null.
                    break;
                default:
                    throw new ClientException(string.Format("NodeType {0} should come with a path", type));
            }
            CommonConstruction();
        }

        /// <summary>
        /// Shared end of both constructors: label and icon depend on type and path, so both must be
        /// set before this runs.
        /// </summary>
        void CommonConstruction()
        {
            Text = GetName();
            ImageIndex = GetImageIndex();
            SelectedImageIndex = GetImageIndex();
        }

        /// <summary>
        /// 获取本目录的物理路径
        /// </summary>
        /// <returns></returns>
        public string GetPath()
        {
            // Special folders are looked up again on each call instead of read from the stored
            // path, so the result follows the current setting and system folders. Drives and
            // folders return their stored path, and favorites returns null.
            switch (type)
            {
                case NodeType.Desktop:
                    return TreatPathString(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                case NodeType.MyComputer:
                    return TreatPathString(Environment.GetFolderPath(Environment.SpecialFolder.MyComputer));
                case NodeType.MyDocuments:
                    return TreatPathString(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                case NodeType.ReplaysFolder:
                    return TreatPathString(Path.Combine(ClientSettings.War3Path, "replay"));
                default:
                    return TreatPathString(path);
            }
        }

        /// <summary>
        /// 保证返回的路径以"\\"结尾
        /// </summary>
        /// <param name="oldPath"></param>
        /// <returns></returns>
        public static string TreatPathString(string oldPath)
        {
            // Appends one backslash when the last character is not one: C:\Games becomes
            // C:\Games\, and C:\ stays as it is. Null and empty strings come back unchanged.
            if (!string.IsNullOrEmpty(oldPath) && oldPath[oldPath.Length - 1] != '\\')
            {
                return oldPath + '\\';
            }
            return oldPath;
        }

        string GetName()
        {
            switch (type)
            {
                case NodeType.Desktop:
                    return "桌面";
                case NodeType.MyComputer:
                    return "我的电脑";
                case NodeType.MyDocuments:
                    return "我的文档";
                case NodeType.ReplaysFolder:
                    return "魔兽录像";
                case NodeType.Favorites:
                    return "录像收藏";
                case NodeType.Floppy:
                case NodeType.HardDisk:
                case NodeType.CD:
                    // Drops the colon and the backslash from a drive root: C:\ becomes C.
                    return path.Substring(0, path.Length - 2);
                default:
                    // For a folder, drops the trailing backslash and keeps the text after the last
                    // one: C:\Games\War3\ gives War3.
                    string trimmedPath = path.Substring(0, path.Length - 1);
                    return trimmedPath.Substring(trimmedPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            }
        }

        /// <summary>
        /// 载入所有的子目录(如果已经载入过则不再载入)
        /// </summary>
        public void LoadChildren()
        {
            LoadChildren(false);
        }
        
        /// <summary>
        /// Fills Nodes with this node's children. Without refresh it runs once per node; with
        /// refresh it first clears the old children so none are added twice.
        /// </summary>
        public void LoadChildren(bool refresh)
        {
            if (refresh || !childrenLoaded)
            {
                if (refresh)
                {
                    Nodes.Clear();
                }

                switch (type)
                {
                    case NodeType.MyComputer:
                        // Each logical drive becomes a child; a drive whose type the constructor
                        // rejects is logged and skipped, and the rest still load.
                        string[] rootDirs = Directory.GetLogicalDrives();
                        foreach (string rootDir in rootDirs)
                        {
                            try
                            {
                                Nodes.Add(new DirectoryTreeNode(rootDir));
                            }
                            catch (ClientException ex)
                            {
                                Logger.Instance.Exception(ex);
                            }
                        }
                        break;
                    // Floppy and CD nodes never list children, so expanding them reads nothing
                    // from the drive.
                    case NodeType.Floppy:
                        break;
                    case NodeType.CD:
                        break;
                    default:
                        string[] subDirs;
                        try
                        {
                            string path = GetPath();
                            // An empty path, possible for the My Computer special folder or an
                            // unset setting, or a missing folder (no replay folder yet, no
                            // desktop) gives no children rather than an exception.
                            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                            {
                                subDirs = new string[] { };
                            }
                            else
                            {
                                subDirs = Directory.GetDirectories(path);
                            }
                            foreach (string subDir in subDirs)
                            {
                                // System folders are left out only directly under a fixed-disk
                                // root; deeper folders with these names still show.
                                if (type == NodeType.HardDisk && ShouldIgnore(subDir))
                                {
                                    continue;
                                }
                                Nodes.Add(new DirectoryTreeNode(subDir));
                            }
                        }
                        catch (ArgumentException ex)
                        {
                            Logger.Instance.Error("error on get sub dirs of {0}", this.GetPath());
                            Logger.Instance.Exception(ex);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            Logger.Instance.Error("error on get sub dirs of {0}", this.GetPath());
                            Logger.Instance.Exception(ex);
                        }
                        catch (IOException ex)
                        {
                            Logger.Instance.Error("error on get sub dirs of {0}", this.GetPath());
                            Logger.Instance.Exception(ex);
                        }
                        break;
                }
                // Set even after a logged error, so a failed listing is not retried until a
                // refresh.
                childrenLoaded = true;
            }
        }


        /// <summary>
        /// Takes the name after a three-character drive root, so D:\RECYCLER gives RECYCLER; it
        /// expects a path directly under a root.
        /// </summary>
        static bool ShouldIgnore(string dir)
        {
            string dirName = dir.Substring(3);
            return dirName == "System Volume Information" || dirName == "RECYCLER"
                || dirName == "Recycled";
        }

        /// <summary>
        /// The add order sets each image's index, and GetImageIndex uses the NodeType value as that
        /// index, so this order must match the NodeType values.
        /// </summary>
        public static ImageList GetImageList()
        {
            if (list == null)
            {
                list = new ImageList();
                list.Images.Add(Resources.desktop);
                list.Images.Add(Resources.mycomputer);
                list.Images.Add(Resources.mydocument);
                list.Images.Add(Resources.replay);
                list.Images.Add(Resources.floppy);
                list.Images.Add(Resources.hd);
                list.Images.Add(Resources.cd);
                list.Images.Add(Resources.folder);
                list.Images.Add(Resources.favorite);
            }
            return list;
        }

        public int GetImageIndex()
        {
            return (int)this.type;
        }
    }
}
