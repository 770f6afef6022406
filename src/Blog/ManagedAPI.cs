/*
 * Value types that XML-RPC.NET maps to and from the XML-RPC structs that BloggerAPI exchanges.
 * Each public field name becomes a struct member name, so a field's spelling and case must match
 * what the server sends or expects.
 */
using System;
using System.Windows.Forms;
using CookComputing.XmlRpc;


namespace BlogSmart.Blog
{
	#region Struct: UserInfo
	public struct UserInfo
	{
		public string userid;
		public string firstname;
		public string lastname;
		public string nickname;
		public string email;
		public string url;
	}
	#endregion

	#region STRUCT: UserBlog
	public struct UserBlog
	{
		public string blogName;
		public string blogid;
		public string url;
	}
	#endregion

	#region STRUCT: RecentPost
	public struct RecentPost {
		/// <summary>
		/// DateTime fields carry the server's dateTime.iso8601 values.
		/// </summary>
		public System.DateTime dateCreated;
		public string userid;
		public string postid;
		public string content;
	}
	#endregion

	#region STRUCT: CategoryListing
	public struct CategoryListing {
		public string categoryId;
		public string description;
		public string categoryName;
		public string htmlUrl;
		public string rssUrl;
	}

	#endregion

	#region STRUCT: BlogData
	public struct BlogData {
		public string title;
		public string description;
		/// <summary>
		/// Sent as an XML-RPC array of strings; frmBlogDetail fills it with one category.
		/// </summary>
		public string[] categories;
	}
	#endregion

	#region STRUCT: RecentPostTitles
	public struct RecentPostTitles {
		public DateTime dateCreated;
		public string userid;
		public string postid;
		public string title;
	}

	#endregion

	#region STRUCT: MTPostConfirm
	public struct MTPostConfirm {
		public string[] categories;
		public string postid;
	}
	#endregion 


}
