/*
 * Shows the active SpaceClaim document and the documents it references as a tree, with each node
 * drawn with a vault status icon and a part or assembly icon before its name. UpdatePanel
 * refreshes the add-in context, clears the tree, swaps in a fresh background worker, starts it and
 * fills the server and user labels. The worker first gathers vault statuses for the document set
 * into mStatuses in one batch, then rebuilds the tree on the UI thread, where getStatusIcon reads
 * that dictionary by lower-cased path. Worker code reaches the controls only through
 * executeUICode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SpaceClaimAddIn {
	internal class WorkspacePanel : UserControl {
		/// <summary>
		/// Tag of each tree node; the owner-draw handler paints from it, and double-click opens its
		/// Path.
		/// </summary>
		private class NodeData {
			public System.Drawing.Image FirstIcon { get; set; }
			public System.Drawing.Image SecondIcon { get; set; }
			public string Path { get; set; }
			public string Text { get; set; }
		}

		#region Constructors

		public WorkspacePanel() : base() {
			InitializeComponent();
			initTreeView();
			initLoadingImage();
			this.mServer_lbl.Text = Properties.Resources.WorkspacePanel_NoServer;
			this.mUserName_lbl.Text = Properties.Resources.WorkspacePanel_NoUser;
		}
		#endregion Constructors

		public void UpdatePanel() {
			Addin.UpdateContext();
			this.mDocument_tree.Nodes.Clear();
			// A busy worker is cancelled rather than awaited, and the new one gets its own cancel
			// flag, so an older run stops touching the UI.
			resetWorker();
			this.mWorker.RunWorkerAsync();
			this.mUserName_lbl.Text = Properties.Resources.WorkspacePanel_NoUser;
			if(Addin.ActiveServer != null) {
				this.mServer_lbl.Text = Addin.ActiveServer.Name;
				// Without a stored credential the label shows the Windows account name of the
				// current process.
				if(Addin.ActiveServer.GetCredential() != null)
					this.mUserName_lbl.Text = Addin.ActiveServer.GetCredential().UserName;
				else
					this.mUserName_lbl.Text = Environment.UserName;
			} else {
				this.mServer_lbl.Text = Properties.Resources.WorkspacePanel_NoServer;
			}
		}
		
		#region PRIVATE
		/// <summary>
		/// Draws icons left to right with a 3-pixel gap, each centred vertically, then the text;
		/// with an 18-pixel row and a 16-pixel icon the icon sits 1 pixel down.
		/// </summary>
		private void mDocument_tree_DrawNode(object sender, System.Windows.Forms.DrawTreeNodeEventArgs e) {
			NodeData data;
			System.Drawing.Rectangle bounds;
			System.Drawing.Point point;
			const int offset = 3;
			
			data = (NodeData)e.Node.Tag;
			// Nodes without NodeData get no drawing here.
			if(data == null) return;
			
			bounds = e.Bounds;
			point = new System.Drawing.Point(bounds.Left, bounds.Top);
			
			point.X += offset;
			
			if(data.FirstIcon != null) {
				System.Drawing.Point item = point;
				item.Y += (bounds.Height - data.FirstIcon.Height) / 2;
				e.Graphics.DrawImage(data.FirstIcon, item);
				point.X = point.X + data.FirstIcon.Width + offset;
			}
			
			if(data.SecondIcon != null) {
				System.Drawing.Point item = point;
				item.Y += (bounds.Height - data.SecondIcon.Height) / 2;
				e.Graphics.DrawImage(data.SecondIcon, item);
				point.X = point.X + data.SecondIcon.Width + offset;
			}

			System.Drawing.Color textColor = System.Drawing.Color.Black;
			System.Drawing.Font nodeFont = e.Node.NodeFont;
			if(nodeFont == null) nodeFont = this.Font;
			using(var textBrush = new System.Drawing.SolidBrush(textColor))
				e.Graphics.DrawString(data.Text, nodeFont, textBrush, point);
		}

		/// <summary>
		/// The path goes through the static OpenDocumentCapsule.sPath, so it must be set before the
		/// command runs.
		/// </summary>
		private void mTreeView_DoubleClick(object sender, EventArgs args) {
			if(this.mDocument_tree.SelectedNode != null &&
				this.mDocument_tree.SelectedNode.Tag is NodeData) {

				OpenDocumentCapsule.sPath = (this.mDocument_tree.SelectedNode.Tag as NodeData).Path;
				SpaceClaim.Api.V9.Command.Execute("SpaceClaimAddIn.OpenDocument");
			}
		}

		private void mServer_lbl_MouseDoubleClick(object sender, MouseEventArgs e) {
		}

		/// <summary>
		/// Runs on the worker thread and checks cancellation between steps, so a cancelled run
		/// leaves the tree alone.
		/// </summary>
		private void mWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			SpaceClaim.Api.V9.Document ActiveDoc = Addin.ActiveDoc;
			if(ActiveDoc == null) return;
			Func<bool> CheckCancel;
			if(sender is UI.scBackgroundWorker)
				CheckCancel = () => ((UI.scBackgroundWorker)sender).Canceled;
			else CheckCancel = () => false;
			
			executeUICode(() => {
				this.mLoadingImage.Visible = true;
				this.mDocument_tree.Enabled = false;
			});

			try {
				if(CheckCancel()) return;

				updateStatuses();
				
				if(CheckCancel()) return;
					
				executeUICode(() => {
					this.mDocument_tree.Nodes.Clear();
					this.mDocument_tree.Nodes.Add(
						createFromDocument(ActiveDoc));
					this.mDocument_tree.ExpandAll();
				});
			} catch(System.Threading.ThreadAbortException) {
				throw;
			} catch(Exception except) {
				Utils.Log.Trace(except);
			} finally {
				// A cancelled run leaves the loading indicator to the newer run that replaced it.
				if(!CheckCancel())
					executeUICode(()=>{
						this.mLoadingImage.Visible = false;
						this.mDocument_tree.Enabled = true;
					});
			}
		}
		
		private void mDocument_tree_Resize(object sender, EventArgs e) {
			updateLoadingImageLocation();
		}
		private void RefreshButton_Click(object sender, EventArgs e) {
			UpdatePanel();
			Addin.UpdateRibbonStatuses();
		}
		#endregion PRIVATE

		#region Initialize Functions
		/// <summary>
		/// The Region clips the picture box to the image's opaque pixels; adding it to this control
		/// and bringing it to front makes it overlay the tree.
		/// </summary>
		private void initLoadingImage() {
			this.mLoadingImage.Image = Properties.Resources.LoadImg;
			this.mLoadingImage.Size = this.mLoadingImage.Image.Size;
			this.mLoadingImage.Visible = false;
			this.mLoadingImage.Region =
				UI.WorkspaceUIExtensions.TransparentRegion(mLoadingImage.Image);
			this.Controls.Add(mLoadingImage);
			mLoadingImage.BringToFront();
			updateLoadingImageLocation();
		}
		private void initTreeView(){
			this.mDocument_tree.DrawMode = TreeViewDrawMode.OwnerDrawText;
			this.mDocument_tree.DrawNode += new DrawTreeNodeEventHandler(this.mDocument_tree_DrawNode);
			this.mDocument_tree.DoubleClick += new EventHandler(this.mTreeView_DoubleClick);
		} 
		#endregion Initialize Functions
		
		#region Load Functions
		/// <summary>
		/// Keys are lower-cased paths, and a document reached twice is added once; the dictionary
		/// is published to mStatuses before the single vault call receives it.
		/// </summary>
		private void updateStatuses(){
			SpaceClaim.Api.V9.Document doc = Addin.ActiveDoc;
			if(doc == null) return;
			Dictionary<string, Server.IFileStatus> statuses;
			lock(this){
				statuses = this.mStatuses = new Dictionary<string, Server.IFileStatus>();
				foreach(SpaceClaim.Api.V9.Document refDoc in
				        new SpaceClaim.Api.V9.Document[]{doc}.Concat(
				        	doc.GetReferencedDocumentsSafe(true)))
					if(!statuses.ContainsKey(refDoc.GetPathSafe().ToLower()))
						statuses.Add(refDoc.GetPathSafe().ToLower(), null);
			}
			Addin.Vault.GetDocumentStatuses(statuses);
		}
		/// <summary>
		/// Builds children first, recursing through referenced documents. A document with
		/// references, or with more than one part, gets the assembly icon. Any failure there falls
		/// back to the part icon.
		/// </summary>
		private System.Windows.Forms.TreeNode createFromDocument(SpaceClaim.Api.V9.Document doc) {
			//quick abort of whole operation if a removed document is given -
			//can happen when new document is duplicated while underlying old one
			//is still open but removed
			if(doc.IsRemoved) mWorker.Abort();
			System.Windows.Forms.TreeNode tn = new System.Windows.Forms.TreeNode();
			foreach(SpaceClaim.Api.V9.Document rdoc in doc.GetReferencedDocumentsSafe(false)) {
				tn.Nodes.Add(this.createFromDocument(rdoc));
			}
			
			NodeData node = new NodeData();
			node.Path = doc.GetPathSafe();
			if(string.IsNullOrEmpty(node.Path)) node.Path = Properties.Resources.WorkspacePanel_CurrentDocument; 
			// The status lookup uses the raw path, not the substituted display name.
			node.FirstIcon = this.getStatusIcon(doc.GetPathSafe());
			try {
				if(doc.GetReferencedDocumentsSafe(false).Any()) node.SecondIcon = Properties.Resources.AssemblyImg;
				else if(doc.Parts.Count > 1) node.SecondIcon = Properties.Resources.AssemblyImg;
				else node.SecondIcon = Properties.Resources.PartImg;
			} catch(Exception except) {
				Utils.Log.Trace(except);
				node.SecondIcon = Properties.Resources.PartImg;
			}
			tn.Text = System.IO.Path.GetFileNameWithoutExtension(node.Path);
			node.Text = tn.Text;
			// Each "____" widens the node's Text, which the tree uses to size the node's bounds,
			// so there is room for an icon drawn by the owner-draw handler.
			if(node.FirstIcon != null) tn.Text += "____";
			if(node.SecondIcon != null) tn.Text += "____";
			tn.Tag = node;
			return tn;
		}
		/// <summary>
		/// Online checks go in order: no local copy, checked out by you, checked out by another
		/// user, then server newer or locally modified, else latest. Any access type other than
		/// online or offline gets the warning icon.
		/// </summary>
		private System.Drawing.Image getStatusIcon(string filePath) {
			System.Drawing.Image toReturn;
			Server.IFileStatus status = this.getFileStatus(filePath);
			if(status.Access == Server.AccessType.Online) {
				if(status.Version == Server.VersionType.NoLocalCopy)
					toReturn = Properties.Resources.WarningSmallImg;
				else if(status.CheckedOut == Server.CheckedOutType.CheckedOutByYou)
					toReturn = Properties.Resources.CheckOutStatusImg;
				else if(status.CheckedOut == Server.CheckedOutType.CheckedOutByOther)
					toReturn = Properties.Resources.CheckOutByOtherImg;
				else if(status.Version == Server.VersionType.ServerIsNewer ||
				        isDocumentModified(filePath))
					toReturn = Properties.Resources.ObsoleteVerStatusImg;
				else toReturn = Properties.Resources.LatestVerStatusImg;
			} else if(status.Access == Server.AccessType.Offline) {
				toReturn = Properties.Resources.OfflineModeStatusImg;
			} else {
				toReturn = Properties.Resources.WarningSmallImg;
			}
			return toReturn;
		}
		/// <summary>
		/// The lookup ignores case through ToLower; a path missing from the batch costs a separate
		/// vault query.
		/// </summary>
		private Server.IFileStatus getFileStatus(string path){
			return (this.mStatuses != null && this.mStatuses.ContainsKey(path.ToLower())) ?
				this.mStatuses[path.ToLower()] : Addin.Vault.GetDocumentFileStatus(path);
		}
		/// <summary>
		/// Only a document that is currently open can report a change; any other path counts as
		/// unmodified.
		/// </summary>
		private bool isDocumentModified(string path) {
			SpaceClaim.Api.V9.Document doc = SpaceClaim.Api.V9.Document.GetDocument(path);
			return (doc != null) ? doc.IsModified : false;
		}
		private void resetWorker() {
			if(this.mWorker != null && this.mWorker.IsBusy) this.mWorker.Cancel();
			this.mWorker = new UI.scBackgroundWorker();
			this.mWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.mWorker_DoWork);
		}
		/// <summary>
		/// Invoke blocks the worker until the action finishes; before the handle exists the action
		/// is dropped.
		/// </summary>
		private void executeUICode(Action action) {
			if(this.IsHandleCreated) this.Invoke(action);
		}
		/// <summary>
		/// Centres on the whole panel; the tree's resize triggers it because the tree fills the
		/// panel.
		/// </summary>
		private void updateLoadingImageLocation() {
			if(this.mLoadingImage != null && this.mLoadingImage.Image != null)
				this.mLoadingImage.Location = new System.Drawing.Point(
					this.Width / 2 - mLoadingImage.Image.Width / 2,
					this.Height / 2 - mLoadingImage.Image.Height / 2);
		}
		#endregion Load Functions

		#region scBackgroundWorker
		private UI.scBackgroundWorker mWorker = new UI.scBackgroundWorker();
		#endregion scBackgroundWorker
		
		#region Statuses
		
		/// <summary>
		/// Batch statuses from the last updateStatuses call, keyed by lower-cased path.
		/// </summary>
		private Dictionary<string, Server.IFileStatus> mStatuses;
		#endregion Statuses

		#region IDisposable
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion IDisposable

		#region Windows Forms Designer Items
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label mUserName_lbl;
		private System.Windows.Forms.Label mServer_lbl;
		private System.Windows.Forms.TreeView mDocument_tree;
		private System.Windows.Forms.PictureBox mLoadingImage = new PictureBox();
		private System.Windows.Forms.Button mRefreshButton;
		private System.Windows.Forms.Panel mTopItemsPanel;
		/// <summary>
		/// Creates the top strip with the refresh button and labels above a tree that fills the
		/// rest.
		/// </summary>
		private void InitializeComponent() {
			this.mUserName_lbl = new System.Windows.Forms.Label();
			this.mServer_lbl = new System.Windows.Forms.Label();
			this.mDocument_tree = new System.Windows.Forms.TreeView();
			this.mRefreshButton = new System.Windows.Forms.Button();
			this.mTopItemsPanel = new System.Windows.Forms.Panel();
			this.mTopItemsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mUserName_lbl
			// 
			this.mUserName_lbl.AutoSize = true;
			this.mUserName_lbl.Location = new System.Drawing.Point(29, 3);
			this.mUserName_lbl.Name = "mUserName_lbl";
			this.mUserName_lbl.Size = new System.Drawing.Size(58, 13);
			this.mUserName_lbl.TabIndex = 3;
			this.mUserName_lbl.Text = "<No User>";
			// 
			// mServer_lbl
			// 
			this.mServer_lbl.AutoSize = true;
			this.mServer_lbl.Location = new System.Drawing.Point(29, 16);
			this.mServer_lbl.Name = "mServer_lbl";
			this.mServer_lbl.Size = new System.Drawing.Size(67, 13);
			this.mServer_lbl.TabIndex = 5;
			this.mServer_lbl.Text = "<No Server>";
			this.mServer_lbl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mServer_lbl_MouseDoubleClick);
			// 
			// mDocument_tree
			// 
			this.mDocument_tree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mDocument_tree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.mDocument_tree.ItemHeight = 18;
			this.mDocument_tree.Location = new System.Drawing.Point(0, 33);
			this.mDocument_tree.Name = "mDocument_tree";
			this.mDocument_tree.Size = new System.Drawing.Size(594, 346);
			this.mDocument_tree.TabIndex = 6;
			this.mDocument_tree.Resize += new System.EventHandler(this.mDocument_tree_Resize);
			// 
			// mRefreshButton
			// 
			this.mRefreshButton.BackgroundImage = global::SpaceClaimAddIn.Properties.Resources.WorkspaceImg;
			this.mRefreshButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.mRefreshButton.Location = new System.Drawing.Point(3, 3);
			this.mRefreshButton.Name = "mRefreshButton";
			this.mRefreshButton.Size = new System.Drawing.Size(24, 24);
			this.mRefreshButton.TabIndex = 7;
			this.mRefreshButton.UseVisualStyleBackColor = true;
			this.mRefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// mTopItemsPanel
			// 
			this.mTopItemsPanel.Controls.Add(this.mRefreshButton);
			this.mTopItemsPanel.Controls.Add(this.mUserName_lbl);
			this.mTopItemsPanel.Controls.Add(this.mServer_lbl);
			this.mTopItemsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.mTopItemsPanel.Location = new System.Drawing.Point(0, 0);
			this.mTopItemsPanel.Name = "mTopItemsPanel";
			this.mTopItemsPanel.Size = new System.Drawing.Size(594, 33);
			this.mTopItemsPanel.TabIndex = 8;
			// 
			// WorkspacePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mDocument_tree);
			this.Controls.Add(this.mTopItemsPanel);
			this.Name = "WorkspacePanel";
			this.Size = new System.Drawing.Size(594, 379);
			this.mTopItemsPanel.ResumeLayout(false);
			this.mTopItemsPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion Windows Forms Designer Items
	}
}
