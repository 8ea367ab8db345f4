using System;
using System.Windows.Forms;

namespace valdaNia.WinUI.Common.Helpers
{
    /// <summary>
    /// Update TreeView helper
    /// </summary>
    public class TreeViewUpdateHelper : IDisposable
    {
        private readonly TreeView _treeView;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewUpdateHelper"/> class.
        /// </summary>
        /// <param name="treeView">The tree view.</param>
        /// <param name="clear">if set to <c>true</c> [clear].</param>
        public TreeViewUpdateHelper(TreeView treeView, bool clear)
        {
            this._treeView = treeView;
            // BeginUpdate holds off redrawing until Dispose calls EndUpdate, so this helper should
            // be used in a using block so each Begin is paired with an End.
            this._treeView.BeginUpdate();

            if (!clear)
            {
                return;
            }

            // Clearing happens after BeginUpdate, so removing the nodes does not cause a separate
            // redraw.
            treeView.Nodes.Clear();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // EndUpdate is called only from Dispose(), never from a finalizer, because the control
            // may be gone by then.
            if (!disposing)
            {
                return;
            }

            this._treeView.EndUpdate();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
