/*
 * Client proxy for a blog server's XML-RPC interface, built on the XML-RPC.NET
 * XmlRpcClientProtocol base class. Each public method names its Blogger, MetaWeblog or Movable
 * Type wire method in its XmlRpcMethod attribute and passes its arguments to Invoke. Invoke
 * serializes them, posts the call to Url and deserializes the reply, which the method then casts
 * to its declared return type. The class attribute supplies a default Url, but the forms shown
 * replace it with the logged-on account's address before making calls.
 */
using System;
using CookComputing.XmlRpc;

namespace BlogSmart.Blog
{
	/// <summary>
	/// Summary description for BloggerAPI
	///
	///  UserInfo:
	///  		userid
	///  		firstname
	///  		lastname
	///  		nickname
	///  		email
	///  		url
	/// </summary>
	
		[XmlRpcUrl( "http://192.168.0.100:8080/wordpress/xmlrpc.php" )]
	public class BloggerAPI : XmlRpcClientProtocol
	{
		/// <summary>
		/// The string given to Invoke is the C# method name, not the wire name; the library uses it
		/// to find this method and sends the name from the attribute. Renaming a method therefore
		/// means changing its Invoke string too.
		/// </summary>
		[ XmlRpcMethod("blogger.newPost")]
		public String NewPost( String appkey, String blogid, String username, String password, String contents, bool publish )
		{
			return ( String ) this.Invoke("NewPost", new object[] { appkey, blogid, username, password, contents, publish } );
		}

		[ XmlRpcMethod("mt.getCategoryList")]
		public CategoryListing[] GetCategoryList( String blogid, String username, String password )
		{
			return ( CategoryListing[] ) this.Invoke("GetCategoryList", new object[] { blogid, username, password } );
		}

		[ XmlRpcMethod("mt.getRecentPostTitles") ]
		public RecentPostTitles[] GetRecentPostTitles( String blogid, String username, String password, int numberOfPosts )
		{
			return ( RecentPostTitles[] ) this.Invoke("GetRecentPostTitles", new object[] { blogid, username, password, numberOfPosts } );
		}
		
		/// <summary>
		/// Unlike the other calls, this one takes the post id rather than a blog id. BlogData goes
		/// over the wire as an XML-RPC struct with title, description and categories members.
		/// </summary>
		[ XmlRpcMethod("metaWeblog.editPost") ]
		public bool EditPost( String postid, String username, String password, BlogData BlogData, bool publish )
		{
			return ( bool ) this.Invoke("EditPost", new object[] { postid, username, password, BlogData, publish } );
		}

		[ XmlRpcMethod("blogger.getUsersBlogs") ]
		public UserBlog[] GetUsersBlogs( String appkey, String username, String password )
		{
			return ( UserBlog[] ) this.Invoke("GetUsersBlogs", new object[] { appkey, username, password } );
		}
	
		[ XmlRpcMethod("blogger.getUserInfo") ]
		public UserInfo GetUserInfo(String appkey, String username, String password)
		{
			return ( UserInfo ) this.Invoke("GetUserInfo", new object[] { appkey, username, password } );
		}

		[ XmlRpcMethod("blogger.getTemplate") ]
		public String GetTemplate( String appkey, String blogid, String username, String password,String templateType )
		{
			return ( String ) this.Invoke("GetTemplate", new object[] { appkey, blogid, username, password, templateType } );
		}
		
		[ XmlRpcMethod("blogger.setTemplate") ]
		public String SetTemplate( String appkey, String blogid, String username, String password,String template, String templateType )
		{
			return ( String ) this.Invoke("SetTemplate", new object[] { appkey, blogid, username, password, template, templateType } );
		}
		
		[ XmlRpcMethod("blogger.getRecentPosts") ]
		public RecentPost[] GetRecentPosts( String appkey, String blogid, String username, String password, int numberOfPosts )
		{
			return ( RecentPost[] ) this.Invoke("GetRecentPosts", new object[] { appkey, blogid, username, password, numberOfPosts } );
		}

		[ XmlRpcMethod("blogger.deletePost") ]
		public bool DeletePost( String appkey, String postid, String username, String password, bool publish )
		{
			return ( bool ) this.Invoke("DeletePost", new object[] { appkey, postid, username, password, publish } );
		}
		
	}

}
