using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Xsl;

namespace minoNia.Web.Tools
{
    /// <summary>
   /// Componente para enviar e-mail com os dados do formulário gerado originalmente pelo net
   /// </summary>
   public class SendMailMessageFromHtmlForm
   {
      /// <summary>
      /// Transforma um arquivo XML em HTML
      /// </summary>
      /// <param name="xslName">Caminho e nome do arquivo XSL</param>
      /// <param name="xmlDocument">XML com os dados do formulario</param>
      /// <returns></returns>
      public static StringBuilder TransformXml(string xslName, XmlDocument xmlDocument)
      {
         var output = new StringBuilder();
         var xslt = new XslCompiledTransform();

         // The XSL path is virtual ("~/..." or relative) and mapped through the current request;
         // HttpContext.Current must exist.
         xslt.Load(HttpContext.Current.Server.MapPath(xslName));
         using (var writer = new XmlTextWriter(new StringWriter(output)))
         {
            xslt.Transform(xmlDocument, writer);
            writer.Flush();
         }
         return output;
      }

      /// <summary>
      /// Gera um xml dos controles de um formulario.
      /// </summary>
      /// <param name="xmlPath">Caminho no qual o XML será salvo</param>
      /// <param name="parentControl">Parent control</param>
      /// <returns></returns>
      public static XmlDocument GetXml(string xmlPath, Control parentControl)
      {
         // The XML layout matches SendMailFormCollection.GetXml, so the same XSL templates work
         // for both.
         var xmlDocument = new XmlDocument();
         XmlNode newRoot = xmlDocument.CreateElement("root");
         xmlDocument.AppendChild(newRoot);

         //Carregando o controle
         XmlElement control = xmlDocument.CreateElement("controle");
         XmlElement data = xmlDocument.CreateElement("data");
         data.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
         control.AppendChild(data);

         data = xmlDocument.CreateElement("hora");
         data.InnerText = DateTime.Now.ToString("HH:mm:ss");
         control.AppendChild(data);

         newRoot.AppendChild(control);

         GetFormData(parentControl, xmlDocument);

         //Gerar um nome unico para o arquivo que será salvo
         string arquivoXml = string.Format("{0}.xml", Guid.NewGuid());

         // The XML is always saved; xmlPath is a virtual folder ending with "/", with the GUID
         // name appended.
         xmlDocument.Save(HttpContext.Current.Server.MapPath(xmlPath + arquivoXml));

         return xmlDocument;
      }

      /// <summary>
      /// Carrega os dados dos controles e guarda em um nodo do xml.
      /// </summary>
      /// <param name="Parent">Parent</param>
      /// <param name="result">XmlDocument</param>
      private static void GetFormData(Control Parent, XmlDocument result)
      {
         //Verificar os controles
         foreach (Control frmObj in Parent.Controls)
         {
            // The child controls are visited first, so nested fields come before a container's own
            // entry.
            if (frmObj.Controls.Count > 0)
               GetFormData(frmObj, result);

            // The match is on the exact type name, so subclasses of these controls are skipped.
            switch (frmObj.GetType().FullName)
            {
               case "System.Web.UI.WebControls.TextBox":
                  var txtObj = (TextBox) frmObj;
                  XmlNode node;

                  // The first three characters of the ID are dropped, e.g. "txtNome" becomes
                  // "nome". IDs must be longer than three characters and form a valid XML name
                  // after that.
                  node = result.CreateElement(txtObj.ID.Substring(3).ToLower());
                  node.InnerText = txtObj.Text;
                  result.DocumentElement.AppendChild(node);
                  break;
               case "System.Web.UI.WebControls.DropDownList":
                  var ddlObj = (DropDownList) frmObj;
                  XmlNode nodeddl;

                  nodeddl = result.CreateElement(ddlObj.ID.Substring(3).ToLower());
                  nodeddl.InnerText = ddlObj.SelectedValue;
                  result.DocumentElement.AppendChild(nodeddl);
                  break;
               case "System.Web.UI.WebControls.CheckBox":
                  var chkObj = (CheckBox) frmObj;
                  XmlNode nodeChk;

                  nodeChk = result.CreateElement(chkObj.ID.Substring(3).ToLower());
                  // Check boxes and radio buttons write "True" or "False".
                  nodeChk.InnerText = chkObj.Checked.ToString();
                  result.DocumentElement.AppendChild(nodeChk);
                  break;
               case "System.Web.UI.WebControls.RadioButton":
                  var rdObj = (RadioButton) frmObj;
                  XmlNode nodeRd;

                  nodeRd = result.CreateElement(rdObj.ID.Substring(3).ToLower());
                  nodeRd.InnerText = rdObj.Checked.ToString();
                  result.DocumentElement.AppendChild(nodeRd);
                  break;
            }
         }
      }
   }
}
