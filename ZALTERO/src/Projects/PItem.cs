/*
 * Describes one stored data object in a project: its name, type, summary, data size, creation date
 * and file length. CompareTo orders items by name. CreateShortcut returns a copy flagged as a
 * shortcut that points back to the original. Renaming a shortcut, or changing its summary, also
 * updates the original, but the original's setters do not update its shortcuts. The other fields
 * are copied once, when the shortcut is made.
 */
using System;

namespace ZALTERO.Projects
{
    /// <summary>
    /// 工程基本项。
    /// </summary>
    [Serializable]
    public class PItem: IComparable
    {
        string name;
        string type;
        string summary;
        DataSize dataSize;
        DateTime createDate;
        FileLength fileLength;
        bool isShortcut;
        /// <summary>
        /// The original item behind a shortcut; it stays null for items that are not shortcuts.
        /// </summary>
        PItem item;

        /// <summary>
        /// Used only by CreateShortcut, which fills in every field itself.
        /// </summary>
        private PItem()
        {

        }

        /// <summary>
        /// The item of a data object saved in a file of the given length.
        /// </summary>
        internal PItem(Collections.Data data, long fileLength)
        {
            name = data.Name;
            type = data.Type;
            summary = data.DefaultSummary;
            dataSize = data.DataSize;
            createDate = data.CreateDate;
            this.fileLength = new FileLength(fileLength);
        }
        
        public PItem CreateShortcut()
        {
            PItem sh = new PItem();
            sh.name = name;
            sh.createDate = createDate;
            sh.type = type;
            sh.summary = summary;
            sh.fileLength = fileLength;
            sh.isShortcut = true;
            sh.dataSize = dataSize;
            sh.item = this;
            return sh;
        }

        /// <summary>
        /// 是否是快捷方式。
        /// </summary>
        public bool IsShortcut
        {
            get{return isShortcut;}
        }

        public string Name
        {
            get{return name;}
            set
            {
                // If a shortcut is renamed to "B", its original becomes "B" as well; renaming the
                // original leaves the shortcut's name unchanged.
                if(isShortcut)
                    this.item.name = value;
                name = value;
            }
        }

        public FileLength FileLength
        {
            get{return fileLength;}
            set{fileLength = value;}
        }

        public DateTime Created
        {
            get{return createDate;}
        }

        /// <summary>
        /// 该文件包含的数据序号的大小。
        /// 1, 2, 3等为正常文件。
        /// N1-N2为N1-2行到N2行。
        /// </summary>
        public DataSize DataSize
        {
            get{return dataSize;}
        }

        public string Type
        {
            get{return type;}
        }

        public string Summary
        {
            get{return summary;}
            set
            {
                if(isShortcut)
                    this.item.summary=value;
                summary = value;
            }
        }

        public int CompareTo(object obj)
        {
            // The cast throws for any object that is not a PItem; names are compared with
            // string.CompareTo, which is culture-sensitive.
            PItem item = (PItem)obj;
            return name.CompareTo(item.name);
        }

        public override string ToString()
        {
            return name;
        }
    }
}
