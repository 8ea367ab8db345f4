using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Accessibility;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// An Active Accessibility (MSAA) object, or one simple child of it: its name, state,
    /// children and default action. Dialog handlers reach buttons of the browser's notification
    /// bar through it.
    /// </summary>
    public class AccessibleWrapper
    {
        private static Guid s_iidAccessible = new Guid("618736E0-3C3D-11CF-810C-00AA00389B71");

        /// <summary>The accessible object; subclasses fill it through AccessibleObjectFromWindow.</summary>
        public IAccessible AccessibleObject;

        /// <summary>0 for the object itself, else the id of a simple child of AccessibleObject.</summary>
        private readonly int _childId;

        public AccessibleWrapper()
        {
        }

        public AccessibleWrapper(IAccessible accessibleObject, int childId = 0)
        {
            AccessibleObject = accessibleObject;
            _childId = childId;
        }

        /// <summary>
        /// The window's own accessible object (OBJID_WINDOW); it stays null when the window gives none.
        /// </summary>
        public AccessibleWrapper(IntPtr hwnd)
        {
            AccessibleObjectFromWindow(hwnd, 0, ref AccessibleObject);
        }

        [DllImport("oleacc.dll")]
        private static extern int AccessibleObjectFromWindow(IntPtr hwnd, uint dwObjectID, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] ref IAccessible ppvObject);

        [DllImport("oleacc.dll")]
        private static extern int AccessibleChildren(IAccessible paccContainer, int iChildStart, int cChildren, [Out] object[] rgvarChildren, out int pcObtained);

        /// <summary>Returns the HRESULT; accessible receives the object of the window.</summary>
        public static int AccessibleObjectFromWindow(IntPtr hwnd, uint objectId, ref IAccessible accessible)
        {
            return AccessibleObjectFromWindow(hwnd, objectId, ref s_iidAccessible, ref accessible);
        }

        public string Name => AccessibleObject?.get_accName(_childId);

        public string Description => AccessibleObject?.get_accDescription(_childId);

        public AccessibleStates State => AccessibleObject == null ? AccessibleStates.None : (AccessibleStates)Convert.ToInt32(AccessibleObject.get_accState(_childId));

        /// <summary>A simple child has no children of its own.</summary>
        public int ChildCount => AccessibleObject == null || _childId != 0 ? 0 : AccessibleObject.accChildCount;

        public IEnumerable<AccessibleWrapper> Children
        {
            get
            {
                int count = ChildCount;
                if (count == 0)
                    yield break;
                var children = new object[count];
                if (AccessibleChildren(AccessibleObject, 0, count, children, out int obtained) != 0)
                    yield break;
                for (int i = 0; i < obtained; i++)
                {
                    if (children[i] is IAccessible accessible)
                        yield return new AccessibleWrapper(accessible);
                    else if (children[i] is int childId)
                        yield return new AccessibleWrapper(AccessibleObject, childId);
                }
            }
        }

        public void DoDefaultAction()
        {
            AccessibleObject?.accDoDefaultAction(_childId);
        }

        /// <summary>
        /// Walks down the tree: the indices[0]-th child, then its indices[1]-th child and so on
        /// (0-based). Null when a step does not exist.
        /// </summary>
        public AccessibleWrapper GetChildControlByIndices(params int[] indices)
        {
            AccessibleWrapper current = this;
            foreach (int index in indices)
            {
                AccessibleWrapper next = null;
                int i = 0;
                foreach (var child in current.Children)
                {
                    if (i++ == index)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }
    }
}
