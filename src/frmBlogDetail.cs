/*
 * Form for writing a new post, or editing an existing one, on the account held in
 * frmMain.bsConfig. On load it fills the category box from the server. Upload sends an edit when
 * the form was built with a post id, or creates a new post otherwise, then shows a success message
 * and closes the form. A fault or connection error is shown in a message box and leaves the form
 * open so the user can try again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using BlogSmart.Blog;
using CookComputing.XmlRpc;

namespace BlogSmart
{
	/// <summary>
	/// Summary description for frmBlogDetail.
	/// </summary>
	public class frmBlogDetail : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cboBlogCategory;
		private System.Windows.Forms.TextBox txtBlogContent;
		private System.Windows.Forms.TextBox txtBlogTitle;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Null for a new post and set by the two-argument constructor; whether it is set decides
		/// whether Upload edits or creates.
		/// </summary>
		private string strPostID;

		public frmBlogDetail()
		{
			InitializeComponent();
		}

		public frmBlogDetail(string strPostID, string strTitle) : this()
		{
			// Edit Post
			this.strPostID = strPostID;
			txtBlogTitle.Text = strTitle;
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtBlogTitle = new System.Windows.Forms.TextBox();
			this.cboBlogCategory = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtBlogContent = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.label1.Font = new System.Drawing.Font("Nina", 8.0F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Size = new System.Drawing.Size(48, 22);
			this.label1.Text = "Title";
			this.label2.Font = new System.Drawing.Font("Nina", 8.0F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Size = new System.Drawing.Size(48, 22);
			this.label2.Text = "Category";
			this.txtBlogTitle.Font = new System.Drawing.Font("Nina", 8.0F, System.Drawing.FontStyle.Regular);
			this.txtBlogTitle.Location = new System.Drawing.Point(56, 8);
			this.txtBlogTitle.Size = new System.Drawing.Size(112, 20);
			this.txtBlogTitle.Text = "";
			this.cboBlogCategory.Enabled = false;
			this.cboBlogCategory.Font = new System.Drawing.Font("Nina", 8.0F, System.Drawing.FontStyle.Regular);
			this.cboBlogCategory.Location = new System.Drawing.Point(56, 32);
			this.cboBlogCategory.Size = new System.Drawing.Size(112, 21);
			this.label3.Font = new System.Drawing.Font("Nina", 8.0F, System.Drawing.FontStyle.Regular);
			this.label3.Location = new System.Drawing.Point(8, 56);
			this.label3.Size = new System.Drawing.Size(44, 22);
			this.label3.Text = "Content";
			this.txtBlogContent.AcceptsReturn = true;
			this.txtBlogContent.Font = new System.Drawing.Font("Nina", 8.0F, System.Drawing.FontStyle.Regular);
			this.txtBlogContent.Location = new System.Drawing.Point(56, 56);
			this.txtBlogContent.Multiline = true;
			this.txtBlogContent.Size = new System.Drawing.Size(112, 80);
			this.txtBlogContent.Text = "";
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "Upload";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.Text = "BlogSmart";
			this.menuItem3.Text = "Cancel";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			this.Controls.Add(this.txtBlogContent);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cboBlogCategory);
			this.Controls.Add(this.txtBlogTitle);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Text = "frmBlogDetail";
			this.Load += new System.EventHandler(this.frmBlogDetail_Load);

		}
		#endregion

		private void frmBlogDetail_Load(object sender, System.EventArgs e)
		{
			// Create BloAPI Object
			BloggerAPI B = new BloggerAPI();
			B.Url = frmMain.bsConfig.strURL;
			try
			{
				CategoryListing[] CLS = B.GetCategoryList("", frmMain.bsConfig.strUserID, frmMain.bsConfig.strPassword );
				foreach(CategoryListing CL in CLS)
				{
					cboBlogCategory.Items.Add(CL.categoryName);
				}
			}
			catch (XmlRpcFaultException xmlRpcFaultException )
			{
				MessageBox.Show("Error occured [FaultCode=" + xmlRpcFaultException.FaultCode + " FaultString=" + xmlRpcFaultException.FaultString );
			}
			catch (System.Net.WebException)
			{
				MessageBox.Show("Unable to connect to " + B.Url + " . \nPlease check your connection and try again.","blogSmart");
			}
			// With two or more categories, the second entry (index 1) is preselected; with none or
			// one, the box keeps no selection.
			if (cboBlogCategory.Items.Count > 1)
			{
				cboBlogCategory.SelectedIndex = 1;
			}

			txtBlogTitle.Focus();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Write Post
			BloggerAPI B = new BloggerAPI();
			B.Url = frmMain.bsConfig.strURL;

			// Starts as the edited post's id, so the success message can show it after EditPost
			// returns.
			string strBlogID = strPostID;
			try
			{
				if (strPostID != null)
				{
					// Edit Post
					BlogData BD = new BlogData();
					BD.title = txtBlogTitle.Text;
					BD.description = txtBlogContent.Text;
					BD.categories = new string[] { cboBlogCategory.Text };
					B.EditPost(strPostID, frmMain.bsConfig.strUserID, frmMain.bsConfig.strPassword, BD, true);
				}
				else
				{
					// blogger.newPost takes no separate title, so the title is wrapped in title
					// tags at the head of the content string. The new post id the server returns
					// replaces strBlogID for the success message.
					strBlogID = B.NewPost("", "1", frmMain.bsConfig.strUserID, frmMain.bsConfig.strPassword, "<title>" + txtBlogTitle.Text + "</title>" + txtBlogContent.Text, true );
				}
			}
			catch (XmlRpcFaultException xmlRpcFaultException )
			{
				MessageBox.Show("Error occured [FaultCode=" + xmlRpcFaultException.FaultCode + " FaultString=" + xmlRpcFaultException.FaultString );
				return;
			}
			catch (System.Net.WebException)
			{
				MessageBox.Show("Unable to connect to " + B.Url + " . \nPlease check your connection and try again.","blogSmart");
				return;
			}
			MessageBox.Show("You post was successfully upload under reference number " + strBlogID );			
			this.Close();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{			
			// Close
			this.Close();
		}
	}
}
