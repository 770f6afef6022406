/*
 * Main working form after logon. On load it labels the title bar as local or online, then asks the
 * server for the user's blogs and the five most recent post titles. It shows them in a tree, with
 * blogs at the root and posts under the first blog. Post nodes read "postid : title", and the
 * Delete and Edit handlers get the post id and title back by parsing that text. Listing blogs ends
 * the application on a malformed reply, bad URL, connection error or server error, and listing
 * posts does so on a malformed reply or server error; a fault from either call only shows a
 * message.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

using CookComputing.XmlRpc;
using BlogSmart.Blog;

namespace BlogSmart
{
	/// <summary>
	/// Summary description for frmBlog_Manage.
	/// </summary>
	public class frmBlog_Manage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TreeView tvBlogEntries;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.MenuItem menuItem1;


		public frmBlog_Manage()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.tvBlogEntries = new System.Windows.Forms.TreeView();
			this.lblStatus = new System.Windows.Forms.Label();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "New Post";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.MenuItems.Add(this.menuItem5);
			this.menuItem2.Text = "Blog Smart";
			this.menuItem3.Text = "Delete Post";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			this.menuItem4.Text = "Edit Post";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			this.menuItem5.Text = "Exit";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			this.tvBlogEntries.ImageIndex = -1;
			this.tvBlogEntries.Location = new System.Drawing.Point(0, 40);
			this.tvBlogEntries.SelectedImageIndex = -1;
			this.tvBlogEntries.Size = new System.Drawing.Size(176, 144);
			this.lblStatus.Font = new System.Drawing.Font("Nina", 10.0F, System.Drawing.FontStyle.Bold);
			this.lblStatus.Location = new System.Drawing.Point(8, 8);
			this.lblStatus.Size = new System.Drawing.Size(160, 22);
			this.lblStatus.Text = "label1";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.tvBlogEntries);
			this.Menu = this.mainMenu1;
			this.Text = "blogSmart!";
			this.Load += new System.EventHandler(this.frmBlog_Manage_Load);

		}
		#endregion


		private void frmBlog_Manage_Load(object sender, System.EventArgs e)
		{
			// Refresh repaints now, because the work below runs on the UI thread and the form
			// would otherwise stay blank until Load returns.
			this.Refresh();
			// *** Local Variables
			System.Net.IPHostEntry ipHostEntry = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName());
			System.Net.IPAddress[] ipAddress = ipHostEntry.AddressList;
			string strIP = "" ;

			// Generate IP string
			for(int i=0;i < ipAddress.Length ;i++)
			{
				// Addresses are joined with no separator, so the StartsWith test below looks only
				// at the first address in the list.
				strIP += ipAddress[i].ToString();
			}

			// Set Form Titlebar depending on Internet Connection (assuming
			// translates assuming the connection is not local LAN. Not a very
			// good assumption but does the job for the time being :/
			if (strIP.StartsWith("192.168"))
				{
					this.Text = "blogSmart - offline/local";
				}
			else
			{
					this.Text = "blogSmart - online";
			}
			this.Refresh();
			
			// Populate Treeview with records
			lblStatus.Text = "Retriving user info...";
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			this.Refresh();
			
			// Generate BlogServer Info
			BloggerAPI B = new BloggerAPI();
			B.Url = frmMain.bsConfig.strURL;
			B.UserAgent = "blogSmart! (http://www.telnodor.example/blogsmart)";
			
			// Write Site content to treeview
			// 1) Blog List
			try
			{
				UserBlog[] UB = B.GetUsersBlogs( "", frmMain.bsConfig.strUserID, frmMain.bsConfig.strPassword );
				foreach(UserBlog ub in UB )
				{
					TreeNode NewBlog = new TreeNode(ub.blogid + " - " + ub.blogName);
					tvBlogEntries.Nodes.Add(NewBlog);
				}
			}
			catch (CookComputing.XmlRpc.XmlRpcFaultException xmlRpcFaultException )
			{
				MessageBox.Show("Error occured [FaultCode=" + xmlRpcFaultException.FaultCode + " FaultString=" + xmlRpcFaultException.FaultString );
				// A fault leaves the form open with an empty tree, so the wait cursor is restored
				// before returning.
				Cursor.Current = System.Windows.Forms.Cursors.Default;
				return;
			} 
			catch (CookComputing.XmlRpc.XmlRpcIllFormedXmlException )
			{
				MessageBox.Show("While trying to execute GetUserBlogs() the server did not return a valid XML response.","blogSmart");
				// BeginInvoke queues Application.Exit to run from the message loop after Load
				// returns, instead of exiting in the middle of the Load handler.
				this.BeginInvoke(new MethodInvoker(Application.Exit));
				return;
			} 
			catch (System.UriFormatException)
			{
				MessageBox.Show("It would seem that your URL format is invalid!","blogSmart");
				this.BeginInvoke(new MethodInvoker(Application.Exit));
				return;
			}
			catch (System.Net.WebException)
			{
				MessageBox.Show("Unable to connect to " + B.Url + " . \nPlease check your connection and try again.","blogSmart");
				this.BeginInvoke(new MethodInvoker(Application.Exit));
				return;
			}
			catch (CookComputing.XmlRpc.XmlRpcServerException cXRSE )
			{
				MessageBox.Show("While trying to execute GetUserBlogs()...");
				MessageBox.Show(cXRSE.Message);
				this.BeginInvoke(new MethodInvoker(Application.Exit));
				return;
			}

			// 2) Blog Posts
			lblStatus.Text = "Retriving posts...";
			this.Refresh();
			{
			try
			{
				RecentPostTitles[] pt = B.GetRecentPostTitles("", frmMain.bsConfig.strUserID, frmMain.bsConfig.strPassword, 5 );
				foreach(RecentPostTitles r in pt )
				{
					// Posts attach only to the first root node; if no blogs came back, the titles
					// are dropped and the tree stays empty.
					if (tvBlogEntries.Nodes.Count > 0)
					{
						// menuItem3_Click and menuItem4_Click parse this label. It must keep the
						// id first, followed by a space, then the " : " separator.
						tvBlogEntries.Nodes[0].Nodes.Add( r.postid + " : " + r.title );
					}
				}

				tvBlogEntries.ExpandAll();
			}
			catch (CookComputing.XmlRpc.XmlRpcFaultException xmlRpcFaultException )
			{
				MessageBox.Show("Error occured [FaultCode=" + xmlRpcFaultException.FaultCode + " FaultString=" + xmlRpcFaultException.FaultString );
			} 
			catch (CookComputing.XmlRpc.XmlRpcIllFormedXmlException )
			{
				MessageBox.Show("While trying to execute GetRecentPostTitles() the server did not return a valid XML response.","blogSmart");
				Application.Exit();
			} 
			catch (CookComputing.XmlRpc.XmlRpcServerException cXRSE )
			{
				MessageBox.Show("While trying to execute GetRecentPostTitles()...");
				MessageBox.Show(cXRSE.Message);
				if (cXRSE.InnerException != null)
				{
					MessageBox.Show(cXRSE.InnerException.ToString());
				}
				Application.Exit();
			}

			// This status text is shown for a single repaint and then cleared.
			lblStatus.Text = "Determine connection status...";
			this.Refresh();
			lblStatus.Text = "";
			Cursor.Current = System.Windows.Forms.Cursors.Default;
			this.Refresh();
			}
		}

		/// <summary>
		/// A detail form built without a post id creates a new post when Upload is chosen.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// New Post
            		Form frmNewBlog = new frmBlogDetail();
			frmNewBlog.Show();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			// Exit
			Application.Exit();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Delete
			if (tvBlogEntries.SelectedNode != null && tvBlogEntries.SelectedNode.Parent != null)
			{
				// Only child nodes pass the check above, so a root blog node is never deleted; the
				// node text serves as the confirmation prompt.
				if (MessageBox.Show(tvBlogEntries.SelectedNode.Text, "Delete Post", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					BloggerAPI B = new BloggerAPI();
					B.Url = frmMain.bsConfig.strURL;
					try
					{
						// The post id is the text before the first space, so "42 : My trip" gives
						// "42". The node is removed only after DeletePost returns without
						// throwing.
						B.DeletePost("", tvBlogEntries.SelectedNode.Text.Split(' ')[0], frmMain.bsConfig.strUserID, frmMain.bsConfig.strPassword, true);
						tvBlogEntries.SelectedNode.Remove();
					}
					catch (CookComputing.XmlRpc.XmlRpcFaultException xmlRpcFaultException )
					{
						MessageBox.Show("Error occured [FaultCode=" + xmlRpcFaultException.FaultCode + " FaultString=" + xmlRpcFaultException.FaultString );
					}
					catch (System.Net.WebException)
					{
						MessageBox.Show("Unable to connect to " + B.Url + " . \nPlease check your connection and try again.","blogSmart");
					}
				}
			}


		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			// Edit
			if (tvBlogEntries.SelectedNode != null && tvBlogEntries.SelectedNode.Parent != null)
			{
				string strEntry = tvBlogEntries.SelectedNode.Text;
				// Tracing "42 : My trip": Split gives "42" as the id, and IndexOf(" : ") is 2, so
				// the title starts at 5 and reads "My trip". A later " : " inside a title stays in
				// it, because only the first one is found.
				Form frmEditBlog = new frmBlogDetail(strEntry.Split(' ')[0], strEntry.Substring(strEntry.IndexOf(" : ") + 3));
				frmEditBlog.Show();
			}
		}
	}
}
