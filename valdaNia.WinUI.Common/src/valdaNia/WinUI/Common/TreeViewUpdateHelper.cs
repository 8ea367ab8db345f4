/*
 * Suspends TreeView redrawing from construction until Dispose, and can clear the nodes first, so a
 * using block can refill the tree without repainting it once per node.
 */
using System;
using System.Windows.Forms;

namespace valdaNia.WinUI.Common
{
	public class TreeViewUpdateHelper : IDisposable
	{
		private TreeView fTreeView;

		public TreeViewUpdateHelper(TreeView treeView, bool clear)
		{
			fTreeView = treeView;
			fTreeView.BeginUpdate();
			if (clear)
			{
				treeView.Nodes.Clear();
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				fTreeView.EndUpdate();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
