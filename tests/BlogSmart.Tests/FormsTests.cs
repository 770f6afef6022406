using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BlogSmart.Blog;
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

		// Runs act, answering each message box that it shows with the button named (OK where it has no such button), and returns their texts.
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
					box.Controls.OfType<Button>().OrderBy(b => !b.Text.Contains(button)).First().PerformClick();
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

		static TreeView Tree(Form manager)
		{
			return manager.Controls.OfType<TreeView>().Single();
		}

		// New Post on the manager with the title given and Upload; returns the new post's entry, "postid : title".
		static string NewPost(Form manager, string title)
		{
			manager.Menu.MenuItems[0].PerformClick();
			Form detail = Application.OpenForms.OfType<frmBlogDetail>().Last();
			Assert.Contains("Uncategorized", detail.Controls.OfType<ComboBox>().Single().Items.Cast<string>());
			detail.Controls.OfType<TextBox>().Single(t => !t.Multiline).Text = title;
			detail.Controls.OfType<TextBox>().Single(t => t.Multiline).Text = "Written by the tests.";
			string text = Answering("OK", () => detail.Menu.MenuItems[0].PerformClick()).Single();
			Assert.StartsWith("You post was successfully upload under reference number ", text);
			Assert.True(detail.IsDisposed);
			return text.Split(' ').Last() + " : " + title;
		}

		// The entries under the blog after a new Logon.
		static string[] Posts()
		{
			return Tree(Logon("localhost - WP")).Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
		}

		// A new Logon, with the entry selected in the manager's tree.
		static Form Selecting(string entry)
		{
			Form manager = Logon("localhost - WP");
			Tree(manager).SelectedNode = Tree(manager).Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == entry);
			return manager;
		}

		static void Delete(string entry)
		{
			BloggerAPI B = new BloggerAPI();
			B.Url = frmMain.bsConfig.strURL;
			B.DeletePost("", entry.Split(' ')[0], "admin", "PASSWORD", true);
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
			TreeView tree = Tree(manager);
			Assert.Equal("http://localhost:8080/xmlrpc.php", frmMain.bsConfig.strURL);
			Assert.Contains(manager.Text, new[] { "blogSmart - online", "blogSmart - offline/local" });
			Assert.Equal("1 - blogSmart", tree.Nodes[0].Text);
			Assert.Contains("1 : Hello world!", tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.True(tree.Nodes[0].IsExpanded);
		}

		// Sets a setting that the program reads: Mono keeps them in its configuration system's
		// Configuration, and RefreshSection does not reload them.
		static void SetSetting(string key, string value)
		{
			object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Configuration config = (Configuration) system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
			config.AppSettings.Settings[key].Value = value;
		}

		[Theory]
		[InlineData("http://localhost:1/xmlrpc.php", "Unable to connect to http://localhost:1/xmlrpc.php . \nPlease check your connection and try again.")]
		[InlineData("http://localhost:8080/wordpress/xmlrpc.php", "While trying to execute GetUserBlogs()...|Not Found")]
		public void LogonToAnAddressWithNoBlogServerSaysSoAndExits(string address, string texts)
		{
			string setting = ConfigurationManager.AppSettings["telnodor - WP"];
			SetSetting("telnodor - WP", address);
			try
			{
				Assert.Equal(texts.Split('|'), Answering("OK", () => Logon("telnodor - WP")));
				Application.DoEvents();
				Assert.Empty(Application.OpenForms);
			}
			finally
			{
				SetSetting("telnodor - WP", setting);
				Application.DoEvents();
			}
		}

		// The user and password are the account's settings; the server's fault is shown and the manager stays open.
		[Fact]
		public void LogonWithAWrongPasswordShowsTheFault()
		{
			string setting = ConfigurationManager.AppSettings["telnodor - WP password"];
			SetSetting("telnodor - WP password", "wrong");
			try
			{
				Form manager = null;
				Assert.Equal(new[] { Fault403 }, Answering("OK", () => manager = Logon("telnodor - WP")));
				Assert.False(manager.IsDisposed);
				Assert.Empty(Tree(manager).Nodes);
			}
			finally
			{
				SetSetting("telnodor - WP password", setting);
			}
		}

		const string Fault403 = "Error occured [FaultCode=403 FaultString=Incorrect username or password.";

		// A blog with no posts answers a fault to mt.getRecentPostTitles; the manager shows it and lists the blog.
		[Fact]
		public void LogonToABlogWithNoPostsShowsTheFaultAndTheBlog()
		{
			string[] entries = Posts();
			foreach (string entry in entries)
			{
				Delete(entry);
			}
			try
			{
				Form manager = null;
				Assert.Equal(new[] { "Error occured [FaultCode=500 FaultString=Either there are no posts, or something went wrong." }, Answering("OK", () => manager = Logon("localhost - WP")));
				Assert.Equal("1 - blogSmart", Tree(manager).Nodes.Cast<TreeNode>().Single().Text);
			}
			finally
			{
				foreach (string entry in entries)
				{
					BlogData BD = new BlogData();
					BD.title = entry.Substring(entry.IndexOf(" : ") + 3);
					new BloggerAPI { Url = frmMain.bsConfig.strURL }.EditPost(entry.Split(' ')[0], "admin", "PASSWORD", BD, true);
				}
			}
		}

		[Fact]
		public void NewPostUploadsAPostThatTheServerLists()
		{
			string entry = NewPost(Logon("localhost - WP"), "New " + DateTime.Now.Ticks);
			Assert.Contains(entry, Posts());
			Delete(entry);
		}

		[Fact]
		public void EditPostChangesTheTitleOnTheServer()
		{
			string entry = NewPost(Logon("localhost - WP"), "Before " + DateTime.Now.Ticks);
			Selecting(entry).Menu.MenuItems[1].MenuItems[1].PerformClick();
			Form detail = Application.OpenForms.OfType<frmBlogDetail>().Last();
			TextBox title = detail.Controls.OfType<TextBox>().Single(t => !t.Multiline);
			Assert.Equal(entry.Substring(entry.IndexOf(" : ") + 3), title.Text);
			title.Text = "After " + DateTime.Now.Ticks;
			Answering("OK", () => detail.Menu.MenuItems[0].PerformClick());
			Assert.Contains(entry.Split(' ')[0] + " : " + title.Text, Posts());
			Delete(entry);
		}

		[Fact]
		public void DeletePostRemovesThePostFromTheServerAndTree()
		{
			string entry = NewPost(Logon("localhost - WP"), "Doomed " + DateTime.Now.Ticks);
			Form manager = Selecting(entry);
			Assert.Equal(new[] { entry }, Answering("Yes", () => manager.Menu.MenuItems[1].MenuItems[0].PerformClick()));
			Assert.DoesNotContain(entry, Tree(manager).Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.DoesNotContain(entry, Posts());
		}

		// A fault while writing or deleting is shown; the post form stays open with its text and the entry stays.
		[Fact]
		public void AFaultWhileWritingOrDeletingIsShownAndLosesNothing()
		{
			Form manager = Selecting("1 : Hello world!");
			frmMain.bsConfig.strPassword = "wrong";
			Assert.Equal(new[] { Fault403 }, Answering("OK", () => manager.Menu.MenuItems[0].PerformClick()));
			Form detail = Application.OpenForms.OfType<frmBlogDetail>().Last();
			detail.Controls.OfType<TextBox>().Single(t => !t.Multiline).Text = "Kept";
			Assert.Equal(new[] { Fault403 }, Answering("OK", () => detail.Menu.MenuItems[0].PerformClick()));
			Assert.False(detail.IsDisposed);
			Assert.Equal(new[] { "1 : Hello world!", Fault403 }, Answering("Yes", () => manager.Menu.MenuItems[1].MenuItems[0].PerformClick()));
			Assert.Contains("1 : Hello world!", Tree(manager).Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void DeletePostWithNothingSelectedDoesNothing()
		{
			Form manager = Logon("localhost - WP");
			int count = Tree(manager).Nodes[0].Nodes.Count;
			Tree(manager).SelectedNode = null;
			Assert.Empty(Answering("Yes", () => manager.Menu.MenuItems[1].MenuItems[0].PerformClick()));
			Assert.Equal(count, Tree(manager).Nodes[0].Nodes.Count);
		}

		[Fact]
		public void GetUserInfoReachesTheServer()
		{
			frmMain main = new frmMain();
			// Each call releases its connection; the third would wait for one otherwise.
			for (int i = 0; i < 3; i++)
			{
				main.blogger_getUserInfo(ConfigurationManager.AppSettings["localhost - WP"], "admin", "PASSWORD");
			}
			Assert.Throws<WebException>(() => main.blogger_getUserInfo("http://localhost:1/xmlrpc.php", "admin", "PASSWORD"));
		}
	}
}
