using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlogSmart.Tests
{
	// Drives the real forms, as a user does, against the local WordPress that server/wordpress.sh starts.
	public class FormsTests : IDisposable
	{
		// An exception that a form's handler leaves unhandled fails the test.
		static FormsTests()
		{
			Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { throw new Exception("Unhandled in a form", e.Exception); };
		}

		public void Dispose()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
			{
				form.Dispose();
			}
		}

		// Runs act, answering each message box that it shows with the button named, and returns their texts.
		static List<string> Answering(string button, Action act)
		{
			List<string> texts = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					texts.Add((string) box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
					box.Controls.OfType<Button>().First(b => b.Text.Contains(button)).PerformClick();
				}
			};
			timer.Start();
			try
			{
				act();
			}
			finally
			{
				timer.Dispose();
			}
			return texts;
		}

		// Picks the account on frmMain and clicks Logon; returns the blog manager that it opens.
		static Form Logon(string account)
		{
			frmMain main = new frmMain();
			main.Show();
			main.Controls.OfType<ComboBox>().Single().Text = account;
			main.Menu.MenuItems[0].PerformClick();
			return Application.OpenForms.OfType<frmBlog_Manage>().LastOrDefault();
		}

		[Fact]
		public void StartListsTheAccounts()
		{
			frmMain main = new frmMain();
			main.Show();
			Assert.Equal(new object[] { "localhost - WP", "telnodor - WP" }, main.Controls.OfType<ComboBox>().Single().Items.Cast<object>());
		}

		[Fact]
		public void LogonListsTheBlogsAndNewestPosts()
		{
			Form manager = Logon("localhost - WP");
			TreeView tree = manager.Controls.OfType<TreeView>().Single();
			Assert.Equal("http://localhost:8080/xmlrpc.php", frmMain.bsConfig.strURL);
			Assert.Equal("blogSmart - online", manager.Text);
			Assert.Equal("1 - blogSmart", tree.Nodes[0].Text);
			Assert.Contains("1 : Hello world!", tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.True(tree.Nodes[0].IsExpanded);
		}

		[Fact]
		public void LogonToAnUnreachableAddressSaysSo()
		{
			Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			string address = config.AppSettings.Settings["telnodor - WP"].Value;
			config.AppSettings.Settings["telnodor - WP"].Value = "http://localhost:1/xmlrpc.php";
			config.Save();
			ConfigurationManager.RefreshSection("appSettings");
			try
			{
				List<string> texts = Answering("OK", () => Logon("telnodor - WP"));
				Application.DoEvents();
				Assert.Empty(Application.OpenForms);
				Assert.Equal(new[] { "Unable to connect to http://localhost:1/xmlrpc.php . \nPlease check your connection and try again." }, texts);
			}
			finally
			{
				config.AppSettings.Settings["telnodor - WP"].Value = address;
				config.Save();
				ConfigurationManager.RefreshSection("appSettings");
				Application.DoEvents();
			}
		}

		[Fact]
		public void GetUserInfoReachesTheServer()
		{
			frmMain main = new frmMain();
			main.blogger_getUserInfo(ConfigurationManager.AppSettings["localhost - WP"], "admin", "PASSWORD");
			Assert.Throws<WebException>(() => main.blogger_getUserInfo("http://localhost:1/xmlrpc.php", "admin", "PASSWORD"));
		}
	}
}
