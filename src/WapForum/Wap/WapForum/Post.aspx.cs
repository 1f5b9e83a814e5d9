/*
 * Shows a WML form for writing a new forum post and, when the form is posted back, stores the post
 * and rewards the author. The posted "log" value must be non-empty and must split on '_' into
 * exactly two parts; the first part is used as a user name to look up the author. On the first
 * request (menu not "post"), the page writes title and content inputs. Their $(title) and
 * $(content) variables are posted back with menu=post and the caller's class id. That second
 * request inserts the post, adds 5 experience, recomputes the grade with GetGrade and saves both.
 */
using System;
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

public partial class Wap_WapForum_Post : System.Web.UI.Page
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
        // A missing or empty "log" field becomes an empty string; otherwise it is trimmed.
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "" : Request.Form["log"].ToString().Trim();
        if (string.IsNullOrEmpty(log))
        {
            // Response.Redirect(string) ends the current response, so none of the page below is
            // rendered when log is empty.
            Response.Redirect("/Wap/Waplogin.aspx");
        }
        // The split runs on the raw value, before encoding. For example, "name_x" gives two parts
        // and the page renders; "a_b_c" gives three parts, and the whole body, including the form,
        // is skipped.
        string[] listwap = log.Split('_');
        log = HttpUtility.HtmlEncode(log);
        if (listwap.Length == 2)
        {
            Response.Write("<table columns='2'>");
            use.GetUserIDByUserName(listwap[0]);
            Response.Write("<tr><td><anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor>-- ");
            Response.Write("<anchor> 我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor> --</td>");
            Response.Write("<td><anchor> 社区论坛<go href=\"Default.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor></td></tr>");
            Response.Write("<tr><td><anchor>发帖<go href=\"Post.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go>");
            Response.Write("</anchor></td>");
            Response.Write("<td>--<anchor>查看精华<go href=\"Default.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"menu\" value=\"Best\"/>");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor></td></tr>");
            Response.Write("</table>");
            // This record, looked up by the first part of log, supplies the new post's UserId. It
            // is also the record whose experience and grade are updated after a successful insert.
            M_UserInfo info = use.GetUserIDByUserName(listwap[0]);
            
            if (!string.IsNullOrEmpty(Request.Form["menu"]) && Request.Form["menu"] == "post")
            {
                M_WapForum_Post model = new M_WapForum_Post();
                model.Title = Request.Form["title"];
                model.Content = Request.Form["content"];
                // The class id arrives through the hidden postfield written by the form branch
                // below and is converted with DataConverter.CLng.
                model.ClassId =DataConverter.CLng(Request.Form["classid"]);
                model.PostTime =System.DateTime.Now;
                model.UserId = info.UserID;
                // The insert counts as successful only when GetInsert returns a value greater than
                // zero.
                int code = bpost.GetInsert(model);
                if (code > 0)
                {
                    // Each successful post adds 5 experience. The group id is recomputed from the
                    // new total so that both values are saved together; for example, 98 becomes
                    // 103, which moves the grade from 0 to 1.
                    info.UserExp += 5;

                    info.GroupID = GetGrade(info.UserExp);
                    use.UpdateUserExp(info.UserExp, info.UserID, info.GroupID);
                    Response.Write("发帖成功! --返回<anchor>社区论坛<go href=\"Default.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("</go></anchor>");
                }
                else {
                    // On failure, the "返回" link goes to ViewPost.aspx with only log and no post
                    // id.
                    Response.Write("发帖失败! --<anchor>返回<go href=\"ViewPost.aspx\" method=\"post\">");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("</go></anchor>");
                }
            }
            else { 
                  // The input names "title" and "content" must match the $(title) and $(content)
                  // variables in the postfields below. That is how WML copies the typed values
                  // into the submit request.
                  Response.Write("标题: <input type='text' name='title' maxlength='50' size='15'/>");
                  bclass.GetSelectAll();
                  Response.Write("<br/>内容:<input type='text' name='content' maxlength='300' size='15'/>");
                  Response.Write("<br/><anchor>发帖<go href=\"Post.aspx\" method=\"post\">");
                  Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                  Response.Write("<postfield name=\"menu\" value=\"post\"/>");
                  // The incoming class id is encoded and echoed back, so the submit request
                  // carries the same class as the link that opened this form.
                  Response.Write("<postfield name=\"classid\" value=\"" + HttpUtility.HtmlEncode(Request.Form["classid"]) + "\"/>");
                  Response.Write("<postfield name=\"title\" value=\"$(title)\"/>");
                  Response.Write("<postfield name=\"content\" value=\"$(content)\"/>");
                  Response.Write("</go></anchor>");
                  // Cancel posts only log to ViewPost.aspx, without a post id.
                  Response.Write("<anchor> 取消<go href=\"ViewPost.aspx\" method=\"post\">");
                  Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                  Response.Write("</go></anchor>");
            }
        }
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }

    /// <summary>
    /// Maps experience points to a grade using fixed bands: below 100 gives 0, 100–199 gives 1, and
    /// so on up to 4500–5499, which gives 10. From 5500 onward, each further full 1000 adds one, so
    /// 5500–6499 is also 10 and 7600 gives 10 + 2100/1000 = 12. Negative values match no band and
    /// return 0. The checks are separate ifs, but because the bands do not overlap, at most one
    /// assignment runs.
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
