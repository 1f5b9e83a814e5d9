/*
 * Renders a WML card for adding or editing forum categories on the WAP site, passing the posted
 * "log" value through every link so the next page receives it again. Nothing past the navigation
 * is built unless "log" splits on underscores into exactly two parts. A "menu" value of "add" or
 * "update" shows the category form, and that form posts back to this page without "menu". On that
 * second request, a positive "id" updates the category; otherwise a posted "classname" inserts a
 * new one.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using ZoomLa.BLL;
using System.Collections.Generic;
using ZoomLa.Model;
using ZoomLa.Common;
public partial class Wap_WapForum_EditClass : System.Web.UI.Page
{
    /// <summary>
    /// Business-layer objects created per page instance; only the user and category objects are
    /// called below.
    /// </summary>
    B_User use = new ZoomLa.BLL.B_User();
    B_WapForum_Post bpost = new ZoomLa.BLL.B_WapForum_Post();
    B_WapForum_Class bclass = new ZoomLa.BLL.B_WapForum_Class();
    protected void Page_Load(object sender, EventArgs e)
    {
        // The XML declaration has to be the first output of the response, so the header is written
        // before any branching.
        Response.Write("<?xml version='1.0' encoding='utf-8' ?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id='main' title='" + ZoomLa.Components.SiteConfig.SiteInfo.SiteName + "交友社区' >");
        Response.Write("<p align='left'>");
        // A missing or empty "log" field becomes an empty string, which splits into one part and
        // so skips all the content below.
        string log = !string.IsNullOrEmpty(Request.Form["log"]) ? Request.Form["log"].ToString().Trim() : "";
        // For example "name_token" yields two parts, while "a_b_c" yields three and renders only
        // the closing tags.
        string[] logarr = log.Split('_');
        // Encoding happens after the split, so the split works on the raw text and the encoded
        // copy is what gets echoed into postfield attributes.
        log = HttpUtility.HtmlEncode(log);
        if (logarr.Length == 2)
        {
            Response.Write("<table columns='2'>");
            use.GetUserIDByUserName(logarr[0]);
            // Each navigation anchor re-posts "log", since the other pages read it from the form
            // in the same way.
            Response.Write("<tr><td><anchor>" + ZoomLa.Components.SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor>-- ");
            Response.Write("<anchor> 我的首页<go href=\"../WapUser.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor> --</td>");
            Response.Write("<td><anchor> 社区论坛<go href=\"Default.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor></td></tr>");
            Response.Write("</table>");
            // The presence of "menu" decides between showing a form and saving a submitted one.
            if (!string.IsNullOrEmpty(Request.Form["menu"]))
            {
                if (Request.Form["menu"] == "add")
                {
                    Response.Write("分类名:<input type='text' name='classname' maxlength='30' size='15' />");
                    // The parent list offers every category, plus option 0, which means no parent.
                    List<M_WapForum_Class> blist = bclass.GetSelectAll();
                    Response.Write("<br/>所属分类: <select name='classid'><option value='0' select='true'>无所属分类</option>");
                    foreach (M_WapForum_Class m in blist)
                    {
                        Response.Write("<option value='" + m.Id + "'>" + HttpUtility.HtmlEncode(m.Name) + "</option>");
                    }

                    Response.Write("</select>");
                    Response.Write("<br/><anchor>添加分类 <go href='EditClass.aspx' method='post'>");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    // $(classname) and $(classid) are WML variables that the browser replaces with
                    // the input values on submit; no "menu" field is sent, so the next request
                    // takes the save branch.
                    Response.Write("<postfield name=\"classname\" value=\"$(classname)\"/>");
                    Response.Write("<postfield name=\"classid\" value=\"$(classid)\"/>");
                    Response.Write("</go></anchor> ");
                    Response.Write("--<anchor>取消<go href='Default.aspx' method='post'>");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("</go></anchor> ");
                }
                if (Request.Form["menu"] == "update")
                {
                    int cid = DataConverter.CLng(Request.Form["id"]);
                    M_WapForum_Class cmodel = bclass.GetSelectByid(cid);
                    // A non-numeric or unknown id shows no form, leaving only the navigation on
                    // the card.
                    if (cmodel != null && cmodel.Id > 0)
                    {
                        Response.Write("分类名:<input type='text' name='classname' maxlength='30' size='15' value='" + HttpUtility.HtmlEncode(cmodel.Name) + "' />");
                        List<M_WapForum_Class> blist = bclass.GetSelectAll();
                        // In WML a select's value attribute preselects the matching option, here
                        // the category's current parent.
                        Response.Write("<br/>所属分类: <select name='classid' value='" + cmodel.ClassId + "'><option value='0'>无所属分类</option>");
                        foreach (M_WapForum_Class m in blist)
                        {
                            Response.Write("<option value='" + m.Id + "'>" + HttpUtility.HtmlEncode(m.Name) + "</option>");
                        }

                        Response.Write("</select>");
                        Response.Write("<br/><anchor>修改分类 <go href='EditClass.aspx' method='post'>");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        // Posting the id is what routes the submission to the update branch rather
                        // than the insert.
                        Response.Write("<postfield name=\"id\" value=\"" + cmodel.Id + "\"/>");
                        Response.Write("<postfield name=\"classname\" value=\"$(classname)\"/>");
                        Response.Write("<postfield name=\"classid\" value=\"$(classid)\"/>");
                        Response.Write("</go></anchor> ");
                        Response.Write("--<anchor>取消<go href='Default.aspx' method='post'>");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("</go></anchor> ");
                    }
                }

            }
            else
            {

                // An id greater than zero selects update; the add form posts no id, so its
                // submission falls through to the insert branch.
                if (!string.IsNullOrEmpty(Request.Form["id"]) && DataConverter.CLng(Request.Form["id"]) > 0)
                {
                    //修改
                    M_WapForum_Class tmodel = new M_WapForum_Class();
                    tmodel.Id = DataConverter.CLng(Request.Form["id"]);
                    // A parent id of 0 stores the category at top level, matching the "no parent"
                    // option.
                    tmodel.ClassId = DataConverter.CLng(Request.Form["classid"]);
                    tmodel.Name = Request.Form["classname"];
                    bool flag = bclass.GetUpdate(tmodel);
                    if (flag)
                    {
                        Response.Write("修改成功--返回<anchor>论坛首页<go href='Default.aspx' method='post'>");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("</go></anchor> ");
                    }
                    else
                    {
                        // The return link posts only "log", so the page it opens has no menu, id
                        // or classname and shows just the navigation.
                        Response.Write("修改失败--<anchor>返回<go href='EditClass.aspx' method='post'>");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("</go></anchor> ");
                    }

                }
                else if (Request.Form["classname"] != null)
                {
                    //添加
                    M_WapForum_Class tmodel = new M_WapForum_Class();
                    tmodel.ClassId = DataConverter.CLng(Request.Form["classid"]);
                    tmodel.Name = Request.Form["classname"];
                    // A result greater than zero is treated as a successful insert.
                    int db = bclass.GetInsert(tmodel);
                    if (db > 0)
                    {
                        Response.Write("添加成功--返回<anchor>论坛首页<go href='Default.aspx' method='post'>");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("</go></anchor> ");
                    }
                    else
                    {
                        Response.Write("添加失败--<anchor>返回<go href='EditClass.aspx' method='post'>");
                        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                        Response.Write("</go></anchor> ");
                    }
                }
            }
        }
        // These closing tags are written on every path, including a malformed "log", so the card
        // is always closed.
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
