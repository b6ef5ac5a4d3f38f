/*
 * Builds the XML definition stored with a new favorite: the favorite GUID, its type, the user id,
 * and either the case id or the workflow class GUID, all under a Favorite root element.
 */
using System;
using System.Security;
using System.Text;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.FavoritesHandler.Util
{
    public class HandlerVOAssembler
    {
       public string GetXML(int idUser, string idObject, FavoritesTypes? type, Guid guidFavorite)
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<Favorite>");

            xml.Append("<guidFavorite>");
            xml.Append(guidFavorite.ToString());
            xml.Append("</guidFavorite>");

            xml.Append("<type>");
            // A null type writes an empty type element here and then throws at the type check
            // below.
            xml.Append(type.ToString());
            xml.Append("</type>");

             xml.Append("<idUser>");
            xml.Append(idUser.ToString());
            xml.Append("</idUser>");

            // For example, CASES with idObject "42" adds <case><idCase>42</idCase></case>. The
            // object id is escaped, so characters such as < or & turn into entities. Any other
            // type, including null, throws a BaseHandlerException with code 400, and no XML is
            // returned.
            if (type == FavoritesTypes.CASES)
            {
                xml.Append("<case>");
                    xml.Append("<idCase>");
                    xml.Append(SecurityElement.Escape(idObject.ToString()));
                    xml.Append("</idCase>");
                xml.Append("</case>");
            }
            else if (type == FavoritesTypes.WFCLASS)
            {
                xml.Append("<Workflow>");
                    xml.Append("<guidWorkflowClass>");
                    xml.Append(SecurityElement.Escape(idObject.ToString()));
                    xml.Append("</guidWorkflowClass>");
                xml.Append("</Workflow>");
            }
            else
            {
                throw new BaseHandlerException(400, "Favorite Type Not Supported!");
            }

            xml.Append("</Favorite>");

            return xml.ToString();
        }
    }
}
