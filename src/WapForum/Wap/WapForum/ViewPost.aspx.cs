/*
 * Displays one forum post and its replies as a WML card and handles replies to it. The post is
 * loaded by the posted "id"; if no post with a positive id is found, the header row is simply
 * closed. Otherwise the page shows the title, author, date, content and numbered replies, then
 * acts on the posted "menu" value. "replay" writes a reply form that posts back here with
 * menu=submit. "submit" gives the user named by the first '_' part of log 5 experience and a new
 * grade, then inserts the reply. Both actions redirect to login when log has fewer than two parts.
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

public partial class Wap_WapForum_ViewPost : System.Web.UI.Page
{
    B_User use = new B_User();
    B_WapForum_Post bpost = new B_WapForum_Post();
    B_WapForum_Replies breplies = new B_WapForum_Replies();
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("<?xml version='1.0' encoding='utf-8' ?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id='main' title='" + SiteConfig.SiteInfo.SiteName + "交友社区' >");
        Response.Write("<p align='left'>");
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "" : Request.Form["log"].ToString().Trim();
        // The split runs on the raw value, before encoding. An empty log splits into a single
        // empty part, which the length checks below treat as not logged in.
        string[] listwap = log.Split('_');
        log = HttpUtility.HtmlEncode(log);
        string id=Request.Form["id"];
        // The posted id is converted with DataConverter.CLng and looked up. The result is used
        // only when it is non-null and its Id is above zero.
        M_WapForum_Post model = bpost.GetSelectByid(DataConverter.CLng(id));
        Response.Write("<table columns='2'>");
        Response.Write("<tr><td><anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor>-- ");
        Response.Write("<anchor> 我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor></td>");
        if (model != null&&model.Id>0) {

            Response.Write("<td>--<anchor> 社区论坛<go href=\"Default.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor></td></tr>");
            Response.Write("<tr><td><anchor>发帖<go href=\"Post.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            // The "发帖" link carries this post's class id, so Post.aspx files the new post under
            // the same class.
            Response.Write("<postfield name=\"classid\" value=\"" + model.ClassId + "\"/>");
            Response.Write("</go>");
            Response.Write("</anchor>--");
            Response.Write("<anchor>回复<go href=\"ViewPost.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("<postfield name=\"id\" value=\"" + model.Id + "\"/>");
            // "replay" is the exact value tested below to show the reply form.
            Response.Write("<postfield name=\"menu\" value=\"replay\"/>");
            Response.Write("</go>");
            Response.Write("</anchor></td><td></td></tr>");
            // The author name stays empty when the lookup returns null or a record without a
            // positive UserID.
            M_UserInfo userinfo = use.GetUserByUserID(model.UserId);
            string name = "";
            if (userinfo != null&&userinfo.UserID>0) {
                name = userinfo.UserName;
            }
            Response.Write("<tr><td colspan='2' align='center'>标题: " + HttpUtility.HtmlEncode(model.Title) + "</td></tr>");
            Response.Write("<tr><td colspan='2'>作者:" + name + "</td></tr>");
            Response.Write("<tr><td colspan='2'>发表时间:" + model.PostTime.ToShortDateString() + "</td></tr>");
            Response.Write("<tr><td  colspan='2' align='center'> 内容:" + HttpUtility.HtmlEncode(model.Content) + "</td></tr>");
            Response.Write("<tr><td></td><td></td></tr>");
            // Replies are fetched by the converted request id. Because the post was found, this id
            // equals model.Id.
            List<M_WapForum_Replies> list = breplies.GetSelectByPostId(DataConverter.CLng(id));
            if (list != null && list.Count > 0) {
                Response.Write("<tr><td>回复帖子</td><td></td></tr>");
                // The counter numbers the replies from 1 in the order the list returns them.
                int i=1;
                foreach(M_WapForum_Replies wapforum in list){
                      M_UserInfo info = use.GetUserByUserID(wapforum.UserId);
                      Response.Write("<tr><td align='center'>"+i+"."+HttpUtility.HtmlEncode(wapforum.Content)+"</td><td>回复人:"+info.UserName+"</td></tr>");
                      i += 1;
                }
               
            }
            Response.Write("</table>");
            // This branch stores the reply. The reply list has already been written above, so a
            // new reply shows up only the next time the post is viewed.
            if (!string.IsNullOrEmpty(Request.Form["menu"]) && Request.Form["menu"] == "submit")
            {
                if (listwap != null && listwap.Length > 1)
                {
                    // The replying user gains 5 experience, and the grade is recomputed before
                    // both are saved. For example, 395 becomes 400, which moves the grade from 2
                    // to 3.
                    M_UserInfo userinfo1 = use.GetUserIDByUserName(listwap[0]);
                    userinfo1.UserExp += 5;
                    userinfo1.GroupID = GetGrade(userinfo1.UserExp);
                    use.UpdateUserExp(userinfo1.UserExp, userinfo1.UserID, userinfo1.GroupID);                  
                    M_WapForum_Replies modelr = new M_WapForum_Replies();
                    // The user is looked up again by the same name to fill the reply's UserId.
                    modelr.UserId = use.GetUserIDByUserName(listwap[0]).UserID;
                    modelr.Title = Request.Form["title"];
                    modelr.Content = Request.Form["content"];
                    modelr.PostId = model.Id;
                    modelr.ReTime = System.DateTime.Now;
                    breplies.GetInsert(modelr);
                }
                else { 
                      // Response.Redirect(string) ends the response here, so the closing card tags
                      // are not written.
                      Response.Redirect("/Wap/Waplogin.aspx");
                }
            }
            // This is a separate check from the submit branch, but menu holds one value per
            // request, so at most one of the two branches runs.
            if (!string.IsNullOrEmpty(Request.Form["menu"]) && Request.Form["menu"] == "replay")
            {
                if (listwap != null && listwap.Length > 1)
                {
                    Response.Write("标题: <input type='text' name='title' maxlength='50' size='15'/>");
                    Response.Write("<br/>内容:<input type='text' name='content' maxlength='300' size='15'/>");
                    Response.Write("<br/><anchor>回复 <go href=\"ViewPost.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("<postfield name=\"menu\" value=\"submit\"/>");
                    // The post id is posted back from both the submit and cancel links, so the
                    // page reloads this post. Cancel omits menu and therefore just shows the post
                    // again.
                    Response.Write("<postfield name=\"id\" value=\"" + id + "\"/>");
                    Response.Write("<postfield name=\"title\" value=\"$(title)\"/>");
                    Response.Write("<postfield name=\"content\" value=\"$(content)\"/>");
                    Response.Write("</go></anchor>");
                    Response.Write("<anchor> 取消<go href=\"ViewPost.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("<postfield name=\"id\" value=\"" + id + "\"/>");
                    Response.Write("</go></anchor>");
                }
                else {
                    // A reply form is offered only when log splits into at least two parts;
                    // otherwise the request goes to the login page.
                    Response.Redirect("/Wap/Waplogin.aspx");
                }
            }
        } else {
            // When no post is found, the first row still needs its second cell and the table needs
            // closing so the card stays well-formed.
            Response.Write("<td></td></tr></table>");
        }
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
    /// <summary>
    /// Uses the same bands as the GetGrade in Post.aspx: 0 below 100, 10 for 4500–6499, then one
    /// more grade per full 1000 above 5500. For example, 2100 gives 7.
    /// </summary>
    private int GetGrade(int exp)
    {
        int grade = 0;
        if (exp >= 100 && exp < 200)
        {
            grade = 1;
        }
        if (exp >= 200 && exp < 400)
        {
            grade = 2;
        }
        if (exp >= 400 && exp < 700)
        {
            grade = 3;
        }
        if (exp >= 700 && exp < 1000)
        {
            grade = 4;
        }
        if (exp >= 1000 && exp < 1500)
        {
            grade = 5;
        }
        if (exp >= 1500 && exp < 2100)
        {
            grade = 6;
        }
        if (exp >= 2100 && exp < 2800)
        {
            grade = 7;
        }
        if (exp >= 2800 && exp < 3600)
        {
            grade = 8;
        }
        if (exp >= 3600 && exp < 4500)
        {
            grade = 9;
        }
        if (exp >= 4500 && exp < 5500)
        {
            grade = 10;
        }
        if (exp >= 5500)
        {
            grade = 10 + (exp - 5500) / 1000;
        }
        return grade;
    }
}
