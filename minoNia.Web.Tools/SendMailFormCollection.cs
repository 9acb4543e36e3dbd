using System;
using System.IO;
using System.Text;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Xsl;

namespace minoNia.Web.Tools
{
    /// <summary>
   ///     Componente para enviar e-mail com os dados do formulário.
   /// </summary>
   public class SendMailFormCollection
   {
      /// <summary>
      ///     Transforma um arquivo XML em HTML
      /// </summary>
      /// <param name="xslName">Caminho e nome do arquivo XSL</param>
      /// <param name="xmlDocument">XML com os dados do formulario</param>
      /// <returns></returns>
      public static StringBuilder TransformXml(string xslName, XmlDocument xmlDocument)
      {
         // Returns the rendered text in a StringBuilder; callers turn it into the mail body or an
         // attachment with ToString.
         var output = new StringBuilder();
         var xslt = new XslCompiledTransform();
         // xslName is used as given, not mapped through the server, so it must be a file path the
         // process can read.
         xslt.Load(xslName);
         // Disposing the writer also closes the StringWriter, but the text stays in output, so it
         // is still returned afterwards.
         using (var writer = new XmlTextWriter(new StringWriter(output)))
         {
            xslt.Transform(xmlDocument, writer);
            writer.Flush();
         }
         return output;
      }

      /// <summary>
      ///     Gera um xml dos controles de um formulario.
      /// </summary>
      /// <param name="xmlPath">Caminho no qual o XML será salvo.</param>
      /// <param name="saveXml">Indica se o arquivo XML deve ser salvo.</param>
      /// <param name="formCollection">FormCollection</param>
      /// <returns></returns>
      public static XmlDocument GetXml(string xmlPath, bool saveXml, FormCollection formCollection)
      {
         // The document has a single "root" element: a "controle" block with the send date and
         // time, then one child per form field.
         var xmlDocument = new XmlDocument();
         XmlNode newRoot = xmlDocument.CreateElement("root");
         xmlDocument.AppendChild(newRoot);

         //Carregando o controle
         XmlElement control = xmlDocument.CreateElement("controle");
         XmlElement data = xmlDocument.CreateElement("data");
         // Server local time, for example "2024-03-05" and then "14:07:09" below.
         data.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
         control.AppendChild(data);

         data = xmlDocument.CreateElement("hora");
         data.InnerText = DateTime.Now.ToString("HH:mm:ss");
         control.AppendChild(data);

         newRoot.AppendChild(control);

         // Fields are added after "controle", so the XSL template sees the control block first.
         GetFormData(formCollection, xmlDocument);

         // A new GUID per call keeps saved files from overwriting each other, e.g. "3f2a....xml".
         string arquivoXml = string.Format("{0}.xml", Guid.NewGuid());

         // The name is appended directly, so xmlPath must end with a directory separator.
         if (saveXml)
            xmlDocument.Save(xmlPath + arquivoXml);

         return xmlDocument;
      }

      /// <summary>
      ///     Carrega os dados dos controles e guarda em um nodo do xml.
      /// </summary>
      /// <param name="formValues">FormCollection</param>
      /// <param name="xmlDocument">XmlDocument</param>
      private static void GetFormData(FormCollection formValues, XmlDocument xmlDocument)
      {
         // Elements follow the order of the form keys. A repeated key is added to the XML only
         // once.
         for (int i = 0; i < formValues.Count; i++)
         {
            // Lowercased keys become element names, so every key must be a valid XML name or
            // CreateElement throws.
            var node = xmlDocument.CreateElement(formValues.Keys[i].ToLower());
            // For a key with several values this is the comma-joined text, for example "a,b".
            node.InnerText = formValues[i].ToString();

            xmlDocument.DocumentElement.AppendChild(node);
         }
      }
   }
}
