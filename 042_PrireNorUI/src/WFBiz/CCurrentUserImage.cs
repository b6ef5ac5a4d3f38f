using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using PrireNor.Cache;
using PrireNor.PAL;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Summary description for CCurrentUserImage.
	/// </summary>
	public class CCurrentUserImage : System.Web.IHttpHandler
	{
        IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;
      
		public void ProcessRequest(System.Web.HttpContext context)
		{
            byte[] buffer = null;
			if (context.Request.QueryString["idUser"] != null)
			{
				int idUser = Convert.ToInt32(context.Request.QueryString["idUser"]);

                // Get photo
                try
                {
                    buffer = GetImageFromScope(idUser);

                }
                catch
                {
                    buffer = this.GetDefaultImage(context);
                }

                this.WriteImage(buffer, context);
			}
		}

		/// <summary>
		/// Get photo using the Scope Manager
		/// </summary>
		private byte[] GetImageFromScope(int idUser)
		{
            byte[] buffer;

            // Get user photo from the cache manager
            buffer = CCacheManager.GlobalCache.GetData("USERPHOTO", idUser.ToString()) as byte[];
            if (buffer != null)
            {
                // Got the photo!
                return buffer;
            }
            
            // Get user photo from the BD
	        buffer = (byte[])this._scopeManager.GetUserAdminScope(idUser).getXPath("userPicture.data");
            if ( buffer != null )
            {
                // If we get any photo, save it in cache
                CCacheManager.GlobalCache.Add("USERPHOTO", idUser.ToString(), buffer);
            }

			return buffer;
		}

		/// <summary>
		/// Write buffer in output stream
		/// </summary>
		private void WriteImage(byte[] buffer, System.Web.HttpContext context)
		{
			if (buffer == null)
			{
				this.WriteImage(this.GetDefaultImage(context), context);
				return;
			}

			MemoryStream memImage = new MemoryStream(buffer);
			int iRead = memImage.Read(buffer, 0, buffer.Length);
			while (iRead > 0)
			{
				context.Response.OutputStream.Write(buffer, 0, iRead);
				iRead = memImage.Read(buffer, 0, buffer.Length);
			}
		}

		/// <summary>
		/// Get default image
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		private byte[] GetDefaultImage(System.Web.HttpContext context)
		{			
			// Forward slashes: Mono's MapPath takes "~\" for a physical path and returns it unmapped.
			String img_path = context.Server.MapPath("~/img/WorkPortal/Folders/avatar.png");
			Image Img = Image.FromFile(img_path);

			byte[] buffer;
			using (System.IO.MemoryStream memImage = new System.IO.MemoryStream())
			{
				Img.Save(memImage, System.Drawing.Imaging.ImageFormat.Png);
				buffer = memImage.ToArray();
			}
			return buffer;
		}

		public bool IsReusable
		{
			get
			{
				return false;
			}
		}
	}
}
