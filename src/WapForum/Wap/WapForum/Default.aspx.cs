/*
 * Renders the forum's WML front page in a single pass. After the shared header links that carry
 * the posted "log" value, it shows up to 15 featured posts when the posted "menu" is "Best", and
 * otherwise up to 15 newest posts. It then lists every forum class, each with a link to
 * ClassPost.aspx followed by that class's posts. Every post title links to ViewPost.aspx by id.
 * The "查看精华" link posts back to this same page with menu=Best, which switches the first section.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ZoomLa.BLL;
using ZoomLa.Common;
using ZoomLa.Components;
using ZoomLa.Model;

public partial class Wap_WapForum_Default : System.Web.UI.Page
{
    B_User use = new B_User();
    B_WapForum_Post bpost = new B_WapForum_Post();
    B_WapForum_Class bclass = new B_WapForum_Class();
    protected void Page_Load(object sender, EventArgs e)
    {
       
        Response.Write("<?xml version='1.0' encoding='utf-8' ?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id='main' title='" + SiteConfig.SiteInfo.SiteName + "交友社区' >");
        Response.Write("<p align='left'>");
        // A missing or empty "log" field becomes an empty string; otherwise it is trimmed. It is
        // then encoded because it is placed inside postfield attribute values.
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "" : Request.Form["log"].ToString().Trim();
        log = HttpUtility.HtmlEncode(log);
       
        Response.Write("<table columns='2'>");
        Response.Write("<tr><td><anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor>-- ");
        Response.Write("<anchor> 我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor></td> ");
        Response.Write("<td>--社区论坛");
        Response.Write("<anchor>  退出<go href=\"/Wap/OutLogin.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go>");
        Response.Write("</anchor></td></tr>");
        // This link posts back to Default.aspx with menu set to "Best". The check below uses that
        // value to swap the newest list for the featured list.
        Response.Write("<tr><td><anchor>查看精华<go href=\"Default.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"menu\" value=\"Best\"/>");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor></td><td></td></tr>");
        // The comparison is exact and case-sensitive. Any other menu value, or none at all, falls
        // through to the newest-posts branch.
        if (!string.IsNullOrEmpty(Request.Form["menu"]) && Request.Form["menu"] == "Best")
        {

            // Requests 15 featured posts. When the result is null or empty, even the "精华帖子"
            // heading is skipped, unlike the class section below, which writes a placeholder row.
            List<M_WapForum_Post> list = bpost.GetSelectBast(15);
            if (list != null && list.Count > 0)
            {
                Response.Write("<tr><td colspan='2'>精华帖子</td></tr>");
                foreach (M_WapForum_Post model in list)
                {
                    M_UserInfo info = use.GetUserByUserID(model.UserId);
                    Response.Write("<tr><td><anchor>" + HttpUtility.HtmlEncode(model.Title) + "<go href=\"ViewPost.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("<postfield name=\"id\" value=\"" + model.Id + "\"/>");
                    Response.Write("</go></anchor></td>");
                    // Only the featured list appends the post date, using the server culture's
                    // short date format.
                    Response.Write("<td>作者:" + info.UserName + " "+model.PostTime.ToShortDateString()+"</td></tr>");
                    
                }
            }
        }
        else
        {
            // Requests the 15 newest posts. An empty result again writes nothing, not even the
            // "最新帖子" heading.
            List<M_WapForum_Post> list = bpost.GetSelectNew(15);
            if (list != null && list.Count > 0)
            {
                Response.Write("<tr><td colspan='2'>最新帖子</td></tr>");
                foreach (M_WapForum_Post model in list)
                {
                    M_UserInfo info = use.GetUserByUserID(model.UserId);
                    Response.Write("<tr><td><anchor>" + HttpUtility.HtmlEncode(model.Title) + "<go href=\"ViewPost.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("<postfield name=\"id\" value=\"" + model.Id + "\"/>");
                    Response.Write("</go></anchor></td>");
                    Response.Write("<td>作者:" + info.UserName + "</td></tr>");
                }
            }
        }
     

        // Each class adds one header row and then all of its posts from GetSelectByClass. The page
        // therefore makes one post query per class and one user lookup per post.
        List<M_WapForum_Class> listclass = bclass.GetSelectAll();
        if (listclass != null && listclass.Count > 0) {
            foreach (M_WapForum_Class classmodel in listclass) {
                // The class name is encoded for display. Its link posts the class id under the
                // name "id", which is the field ClassPost.aspx reads.
                Response.Write("<tr><td colspan='2'>类别：<anchor>" + HttpUtility.HtmlEncode(classmodel.Name) + "<go href='ClassPost.aspx' method='post'>");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("<postfield name=\"id\" value=\"" + classmodel.Id + "\"/>");
                Response.Write("</go></anchor></td></tr>");
                List<M_WapForum_Post> listpost = bpost.GetSelectByClass(classmodel.Id);
                if (listpost != null && listpost.Count > 0)
                {
                    foreach (M_WapForum_Post model in listpost)
                    {
                        M_UserInfo info = use.GetUserByUserID(model.UserId);
                        Response.Write("<tr><td><anchor>" + HttpUtility.HtmlEncode(model.Title) + "<go href=\"ViewPost.aspx\" method=\"post\">");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("<postfield name=\"id\" value=\"" + model.Id + "\"/>");
                        Response.Write("</go></anchor></td>");
                        Response.Write("<td>作者:" + info.UserName + "</td></tr>");
                    }
                }
                else {
                    // Placeholder row for a class whose post list is null or empty.
                    Response.Write("<tr><td colspan='2'>暂无帖子!</td></tr>");
                }
            }
        }

        Response.Write("</table>");
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
        
    }
   
}
