/*
 * Defines the argument types for collapse events in the tree grid. A cancellable type is raised
 * before a node collapses and a plain type after it. Both only carry the affected node, which is
 * set once in the constructor and exposed read-only.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SpaceClaimAddIn.UI
{
	/// <summary>
	/// Base for the after-event arguments; it derives from no EventArgs type, only object.
	/// </summary>
	internal class TreeGridViewNodeEventBase
	{
		#region Class Members
		
		private DataGridTreeViewNode mNode;
		
		#endregion

		public TreeGridViewNodeEventBase(DataGridTreeViewNode node)
		{
			mNode = node;
		}
		#region Class Properties
		
		public DataGridTreeViewNode Node
		{
			get { return mNode;}
		}
		#endregion
	}

	/// <summary>
	/// Event arguments for the node collapsing event.
	/// </summary>
	internal class CollapsingEventArgs : CancelEventArgs
	{
		#region Class Members
		
		/// <summary>
		/// Set only through the public constructor and exposed without a setter, so handlers cannot
		/// swap the node.
		/// </summary>
		private DataGridTreeViewNode mNode;
		#endregion

		#region Constructors
		
		/// <summary>
		/// Default constructor not available.
		/// </summary>
		private CollapsingEventArgs()
		{
		}
		
		/// <summary>
		/// Creates an instance of the event arguments.
		/// </summary>
		/// <param name="node">Node being collapsed.</param>
		public CollapsingEventArgs(DataGridTreeViewNode node) : base()
		{
			// Cancel starts false from CancelEventArgs, so the collapse goes ahead unless a
			// handler sets it to true.
			mNode = node;
		}
		#endregion
		
		#region Class Properties
		
		/// <returns>Node being collapsed.</returns>
		public DataGridTreeViewNode Node
		{
			get { return mNode; }
		}
		#endregion
	}
	
	/// <summary>
	/// Event arguments for the node collapsed event.
	/// </summary>
	internal class CollapsedEventArgs : TreeGridViewNodeEventBase
	{
		/// <summary>
		/// Creates instance of the event args passed.
		/// </summary>
		/// <param name="node">Node that has been collapsed.</param>
		public CollapsedEventArgs(DataGridTreeViewNode node) : base(node)
		{
		}
	}
}
