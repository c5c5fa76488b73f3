/*
 * Turns a WinForms control into a drop target for file-system paths, filters the drop by kind and
 * count, and hands accepted paths to Dropped. The constructor enables AllowDrop and subscribes to
 * DragEnter and DragDrop. Both handlers run the same check, so a drag that is refused shows no
 * copy effect and raises nothing on drop.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace MyCommonLib {
    public class AcceptDropFiles {
        public bool AcceptDrop {
            get {
                // False when there is no control; the setter does nothing in that case.
                return DropTarget != null && DropTarget.AllowDrop;
            }
            set {
                if (DropTarget != null) {
                    DropTarget.AllowDrop = value;
                }
            }
        }
        public bool AcceptDirectory = true;
        public bool AcceptFile = true;
        public bool AllowMulti = true;
        /// <summary>
        /// Receives the FileDrop array as given, with files and folders mixed.
        /// </summary>
        public EventHandler<string[]> Dropped;


        private Control DropTarget;

        public AcceptDropFiles(Control c) {
            DropTarget = c;
            AcceptDrop = true;

            c.DragEnter += DropTarget_DragEnter;
            c.DragDrop += DropTarget_DragDrop;
        }

        private void DropTarget_DragEnter(object sender, DragEventArgs e) {
            if (CheckDroppedItems(e.Data)) {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void DropTarget_DragDrop(object sender, DragEventArgs e) {
            if (CheckDroppedItems(e.Data)) {
                Dropped?.Invoke(this, (string[])e.Data.GetData(DataFormats.FileDrop));
            }
        }

        /// <summary>
        /// Returns false for any directory when AcceptDirectory is off, for any file when
        /// AcceptFile is off, and for more than one item when AllowMulti is off. For example, two
        /// files with AllowMulti false gives false. File.GetAttributes throws for a path that no
        /// longer exists.
        /// </summary>
        private bool CheckDroppedItems(IDataObject data) {
            if (data != null && data.GetDataPresent(DataFormats.FileDrop)) {
                var items = (string[])data.GetData(DataFormats.FileDrop);
                foreach (var item in items) {
                    var attr = File.GetAttributes(item);
                    if (attr.HasFlag(FileAttributes.Directory) && AcceptDirectory == false) {
                        return false;
                    }
                    if (!attr.HasFlag(FileAttributes.Directory) && !AcceptFile) {
                        return false;
                    }
                }
                if (AllowMulti == false && items.Length > 1) {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
