/*
 * Start-up form and home of the shared account settings. Logon fills the static bsConfig with the
 * chosen account's user, password and server address, then opens frmBlog_Manage. Every other form
 * reads bsConfig each time it builds a BloggerAPI, so Logon must run before any of them.
 * blogger_getUserInfo makes its own hand-built XML-RPC call over HttpWebRequest and uses neither
 * BloggerAPI nor bsConfig.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using System.IO;
using System.Net;
using System.Text;
using System.Configuration;


namespace BlogSmart
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cboBlogAccounts;
		private System.Windows.Forms.Label label2;

		// Global Variables
		public struct blogSmartConfig
		{
			public string strUserID;
			public string strPassword;
			public string strURL;
		};
		/// <summary>
		/// Static, so every form shares one copy; a new logon overwrites it, and forms opened
		/// earlier read the new values on their next call.
		/// </summary>
		public static blogSmartConfig bsConfig = new blogSmartConfig();


		public frmMain()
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
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cboBlogAccounts = new System.Windows.Forms.ComboBox();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "Logon";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Text = "Exit";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			this.label1.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Size = new System.Drawing.Size(160, 22);
			this.label1.Text = "blogSmart!";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.label2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(16, 56);
			this.label2.Size = new System.Drawing.Size(152, 40);
			this.label2.Text = "To begin please select an account and then logon.";
			this.cboBlogAccounts.Location = new System.Drawing.Point(16, 104);
			this.cboBlogAccounts.Size = new System.Drawing.Size(152, 26);
			this.ClientSize = new System.Drawing.Size(176, 160);
			this.Controls.Add(this.cboBlogAccounts);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Load += new System.EventHandler(this.frmMain_Load);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		public void blogger_getUserInfo( string hostname, string username, string password )
		{
			// Encode the string
			UTF8Encoding encoder = new UTF8Encoding();//XML that declares no encoding is UTF-8
			// SecurityElement.Escape keeps characters such as < and & in the credentials from
			// breaking the XML; the first param is an empty appkey.
			string postData ="<?xml version='1.0'?> <methodCall>" 
				+ " <methodName>blogger.getUserInfo</methodName> " 
				+ " <params> " 
				+ " <param><value><string></string></value></param>" 
				+ " <param><value><string>"+System.Security.SecurityElement.Escape(username)+"</string></value></param> " 
				+" <param><value><string>"+System.Security.SecurityElement.Escape(password)+"</string></value></param> " 
				+" </params></methodCall>";
			byte[] data = encoder.GetBytes(postData);

			// Prepare web request
			HttpWebRequest myRequest =(HttpWebRequest)WebRequest.Create(hostname);
			myRequest.Method="POST";
			myRequest.ContentType="text/xml";
			// This must be the UTF-8 byte count rather than the character count, or non-ASCII
			// credentials would make the body disagree with the header.
			myRequest.ContentLength = data.Length;
			using (Stream newStream=myRequest.GetRequestStream())
			{
				// Send the data.
				newStream.Write(data,0,data.Length);
			}

			// GetResponse throws WebException on a failed connection or an error status. The body
			// is closed unread, so success only means the server answered.
			HttpWebResponse webResponse = (HttpWebResponse)myRequest.GetResponse(); // Throw's web exception.
			webResponse.Close();
							
		} // End of blogger_getUserInfo


		private void frmMain_Load(object sender, System.EventArgs e)
		{
			cboBlogAccounts.Items.Add("localhost - WP");
			cboBlogAccounts.Items.Add("telnodor - WP");
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Account Chosen
			if (cboBlogAccounts.Text == "telnodor - WP")
			{
				// Credentials come from App.config keys made of the account text plus " user" or "
				// password"; a missing key gives null.
				bsConfig.strUserID = ConfigurationManager.AppSettings["telnodor - WP user"];
				bsConfig.strPassword = ConfigurationManager.AppSettings["telnodor - WP password"];
				bsConfig.strURL = "http://203.0.113.10/~blogowner/wordpress/xmlrpc.php";
			}
			if (cboBlogAccounts.Text == "localhost - WP")
			{
				bsConfig.strUserID = ConfigurationManager.AppSettings["localhost - WP user"];
				bsConfig.strPassword = ConfigurationManager.AppSettings["localhost - WP password"];
				bsConfig.strURL = "http://192.168.0.100:8080/wordpress/xmlrpc.php";
			}
			// The account's address from App.config, where it holds one.
			string strSetting = ConfigurationManager.AppSettings[cboBlogAccounts.Text];
			// Overrides the address set above. If the combo text matched neither account and no
			// such setting exists, bsConfig keeps its earlier values, which are null on a first
			// logon.
			if (strSetting != null)
			{
				bsConfig.strURL = strSetting;
			}

			// Open blog manager form.
			Form frmBlogManager = new frmBlog_Manage();
			frmBlogManager.Show();

		}
		
		public void testing(string strName)
		{
			// Testing
		}


	}
}
