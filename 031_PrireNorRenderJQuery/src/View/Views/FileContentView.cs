using System;
using System.Collections;

using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.Model.Response;
using System.Web;
using Prirenor.Settings;

namespace PrireNor.Render.JQuery.View.Views
{
	/// <summary>
	/// Renders a string content file, this is use to get the file url accessibility
	/// </summary>
	internal class FileContentView: BaseView
	{
		private static RenderTrace _log = new RenderTrace(typeof(FileContentView));

		public FileContentView(PrireNorRenderContext context): base(context)
		{

		}

		public override void Render (AbstractModel model)
		{	
			_log.LogParameters("Render");

			// Obtiene la información response de la respuesta del request.
			ResponseValueInfo responseInfo = (ResponseValueInfo)model.ResponseInfo;
			
			// Se recupera el arreglo con la información 
			ArrayList list = (ArrayList)((ArrayList)responseInfo.Value)[0];
			
			// The value must be an ArrayList whose first entry is [fileName, sbyte[]]. Any other
			// entry count writes nothing.
			if (list.Count == 2)
			{
				// Se recupera el nombre del archivo
				string fileName = (string)list[0];
			
				// Se recupera el byteArray con el archivo.			
				object fileData = (object)list[1];

				try
				{
					sbyte[] fileStream = (sbyte[])fileData;
					byte[] newBuffer = new Byte[0];
					if (fileStream != null)
					{
						newBuffer = new byte[fileStream.Length];
						// BlockCopy keeps the bit pattern, so an sbyte of -1 becomes the byte 255.
						// Null data gives an empty body.
						System.Buffer.BlockCopy(fileStream, 0, newBuffer, 0, fileStream.Length);
					}

					// Clear the output
					Response.Clear();

                    // Você não pode chamar SetCookie ou AppendCookie depois que cabeçalhos HTTP foram enviados..
                    Response.ClearHeaders();
					
					// Se pasan los datos obtenidos respecto al archivo como respuesta en el response y
					// se saca el navegador y  la URL de referencia del que hace el request para poner el nombre
					// adecuado al archivo que se va a descargar.
					Response.BinaryWrite(newBuffer);

					Response.AddHeader("Accept-Ranges", "bytes");
                    Response.ContentType = ViewUtil.GetContentType(fileName);

                    string contentDisposition = GetContentDisposition(model);

                    // For Internet Explorer and Edge, the file name is URL-path-encoded; other
                    // browsers get it unchanged.
                    if (Request.Browser.Browser == "IE" || Request.Browser.Browser.ToLower() == "internetexplorer" || Request.UserAgent.Contains("Edge") || Request.UserAgent.Contains("Trident"))
					{
                        Response.AddHeader("Content-Disposition", contentDisposition + "; charset=utf-8; filename=\"" + HttpUtility.UrlPathEncode(fileName) + "\"");
					}
					else
					{
                        Response.AddHeader("Content-Disposition", contentDisposition + "; filename=\"" + fileName + "\"");
                    }

					// This runs after ContentType is set, so it overrides the QuickTime type only
					// for Safari.
					if (Request.Browser.Browser.Equals("Safari") && Response.ContentType.Equals("video/quicktime"))
					{
						Response.ContentType = "video/mp4";
					}

				}
				catch (System.IO.IOException ex)
				{
					throw new BaseException(ex);
				}
			}			
		}

        /// <summary>
        /// The request's h_disposition wins over the ContentDispositionMethod setting. The result
        /// is lower-cased, and anything else, null included, becomes "attachment": "INLINE" gives
        /// "inline", "open" gives "attachment".
        /// </summary>
        private static string GetContentDisposition(AbstractModel model)
        {
            var dispositionMethod = model.RequestInfo.RequestContext?.ContextValues?.ContainsKey("h_disposition") == true
                                        ? Convert.ToString(model.RequestInfo.RequestContext.ContextValues["h_disposition"])
                                        : CSettingsFactory.Settings["ContentDispositionMethod"];
            dispositionMethod = dispositionMethod?.ToLower();
            dispositionMethod = dispositionMethod != "inline" && dispositionMethod != "attachment"
                                    ? "attachment"
                                    : dispositionMethod;

            return dispositionMethod;
        }
	}
}
