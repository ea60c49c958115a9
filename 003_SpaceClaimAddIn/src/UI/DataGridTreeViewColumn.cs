/*
 * Defines a text-box grid column whose cells are tree cells and which carries a fallback node
 * image, so a single column can show both hierarchy and icons.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SpaceClaimAddIn.UI
{
	/// <summary>
	/// Contains properties and methods specific to the tree
	/// grid view column.
	/// </summary>
	internal class DataGridTreeViewColumn : DataGridViewTextBoxColumn
	{
		/// <summary>
		/// This is the default image used for a tree grid
		/// node when no image is passed with data.
		/// </summary>
		internal Image mDefaultNodeImage;
		
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="DataGridTreeViewColumn"/> class using default values.
		/// </summary>
		public DataGridTreeViewColumn() : base()
		{
			// New rows build this column's cells from the template, so each one is a
			// DataGridTreeViewCell.
			this.CellTemplate = new DataGridTreeViewCell();
		}

		#region Overrides
		
		/// <summary>
		/// Used in the process of creating a copy of the column.
		/// </summary>
		/// <returns>Object</returns>
		public override object Clone()
		{
			DataGridTreeViewColumn dgc = (DataGridTreeViewColumn) base.Clone();
			// The base clone does not carry this subclass field, so it is copied here; the image
			// object is shared, not duplicated.
			dgc.mDefaultNodeImage = mDefaultNodeImage;
			return dgc;
		}

		#endregion
		
		/// <summary>
		/// Sets or gets the image used for a tree grid view node when
		/// there is no node data image passed.
		/// </summary>
		public Image DefaultNodeImage
		{
			get { return mDefaultNodeImage; }
			set { mDefaultNodeImage = value; }
		}
	}
}
