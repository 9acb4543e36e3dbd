/*
 * Exercises the mail-sending helpers end to end against the shared servers. Each test calls one
 * static sender, then reads the delivered message back from the fixture's Maildir and checks its
 * headers, bodies and attachments with MimeKit. Messages are looked up by a subject that is unique
 * to each test, so tests can share one mailbox without seeing each other's mail. The form-based
 * tests share one XSL template and a two-field form. One test also checks the XML copy of the form
 * that is written to disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Xml;
using MimeKit;
using minoNia.Web.Tools;
using Xunit;

namespace Zenrotro.Tests
{
    [Collection("Servers")]
    public class MailMessageTests
    {
        private readonly ServersFixture servers;
        /// <summary>
        /// Template path is built from the root folder the fixture finds. The form tests expect
        /// this template to render the form as table cells, one for each field name and one for
        /// each value.
        /// </summary>
        private readonly string xslFile = Path.Combine(ServersFixture.Root, "Zenrotro/App_Transform/Default.xsl");

        public MailMessageTests(ServersFixture servers)
        {
            this.servers = servers;
        }

        /// <summary>
        /// Builds a fresh form on each call so no test sees another test's changes. The tests
        /// expect the keys to come out lowercased in the mail, e.g. the "Name" key shows up as a
        /// "name" cell.
        /// </summary>
        private static FormCollection Form()
        {
            return new FormCollection(new NameValueCollection { { "Name", "Ana Souza" }, { "message", "Quero exportar" } });
        }

        /// <summary>
        /// The GUID suffix makes every subject unique, which lets ServersFixture.Received pick this
        /// test's message out of a shared Maildir.
        /// </summary>
        private static string Subject()
        {
            return "test " + Guid.NewGuid();
        }

        [Fact]
        public void Send_DeliversToEveryListWithReplyToHtmlBodyAndCleanedAttachment()
        {
            string subject = Subject();
            var content = Encoding.UTF8.GetBytes("%PDF report");
            var attachments = new List<Attachments> { new Attachments { FileName = "Relatório de exportação.pdf", FileContent = new MemoryStream(content) } };

            // The recipient lists carry stray separators, a trailing "; " and a leading ";". The
            // test expects the empty entries to be dropped, leaving exactly two To mailboxes, one
            // Cc and one Bcc.
            MailMessage.Send("site@zenrotro.test", "Zenrotro", "to1@zenrotro.test; to2@zenrotro.test; ", "cc@zenrotro.test", ";bcc@zenrotro.test",
                "visitor@zenrotro.test", subject, false, true, "<p>Olá</p>", null, null, attachments);

            MimeMessage message = servers.Received(subject);
            Assert.Equal("\"Zenrotro\" <site@zenrotro.test>", message.From.ToString());
            Assert.Equal(new[] { "to1@zenrotro.test", "to2@zenrotro.test" }, message.To.Mailboxes.Select(m => m.Address));
            Assert.Equal("cc@zenrotro.test", message.Cc.Mailboxes.Single().Address);
            // Bcc never appears as a header on the delivered message, so the test looks for it in
            // the X-RcptTo header. The SMTP server adds that header from the envelope recipients.
            Assert.Contains("bcc@zenrotro.test", message.Headers["X-RcptTo"]);
            Assert.Equal("visitor@zenrotro.test", message.ReplyTo.Mailboxes.Single().Address);
            Assert.Equal("<p>Olá</p>", message.HtmlBody);
            MimePart attachment = message.Attachments.OfType<MimePart>().Single();
            // The accented file name is expected to arrive without its marks, the same result
            // ReplaceSpecialASCIICharacter gives for it. The content type still comes from the
            // .pdf extension.
            Assert.Equal("Relatorio de exportacao.pdf", attachment.FileName);
            Assert.Equal("application/pdf", attachment.ContentType.MimeType);
            // Decoding the transfer encoding and comparing bytes proves that the stream's content
            // was sent whole, not just its name.
            var received = new MemoryStream();
            attachment.Content.DecodeTo(received);
            Assert.Equal(content, received.ToArray());
        }

        [Fact]
        public void SendMailReport_SendsTheLinkAsPlainBody()
        {
            string subject = Subject();

            // The URL is passed as the body with HTML off, so only a text part is expected.
            // TrimEnd absorbs any line ending added after the body.
            SendMailReport.Send("site@zenrotro.test", "Zenrotro", "to@zenrotro.test", null, null, null, subject,
                "http://127.0.0.1/report/42", false, false, null, null);

            MimeMessage message = servers.Received(subject);
            Assert.Null(message.HtmlBody);
            Assert.Equal("http://127.0.0.1/report/42", message.TextBody.TrimEnd());
        }

        [Fact]
        public void SendFromFormCollection_TransformsTheFormAndSavesTheXml()
        {
            string subject = Subject();
            // A new folder under the run directory, with a trailing separator. It is created up
            // front so the sender only has to write into it.
            string xmlSavePath = Path.Combine(servers.Maildir, "xml-" + Guid.NewGuid()) + "/";
            Directory.CreateDirectory(xmlSavePath);

            MailMessage.SendFromFormCollection("site@zenrotro.test", "Zenrotro", "to@zenrotro.test", null, null, null, subject,
                false, true, null, null, xslFile, xmlSavePath, true, Form());

            string body = servers.Received(subject).HtmlBody;
            Assert.Contains("<td>name</td>", body);
            Assert.Contains("<td>Ana Souza</td>", body);
            Assert.Contains("<td>Quero exportar</td>", body);
            // The template is expected to stamp today's date into the body in year-month-day form.
            Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), body);
            var saved = new XmlDocument();
            // The folder is new for this test, so Single fails if the sender wrote no XML file or
            // more than one.
            saved.Load(Directory.GetFiles(xmlSavePath, "*.xml").Single());
            Assert.Equal("Ana Souza", saved.SelectSingleNode("/root/name").InnerText);
            // Besides the form fields, the saved XML is expected to carry a controle/hora node
            // under its root.
            Assert.NotNull(saved.SelectSingleNode("/root/controle/hora"));
        }

        [Fact]
        public void SendFromFormCollectionListAttachment_SendsTheFormWithTheCallersAttachments()
        {
            string subject = Subject();
            var attachments = new List<Attachments> { new Attachments { FileName = "lista.txt", FileContent = new MemoryStream(Encoding.UTF8.GetBytes("itens")) } };

            // The save path is null and the save flag false here, so no XML file is expected. Only
            // the caller's single .txt attachment should be attached, typed as text/plain.
            MailMessage.SendFromFormCollectionListAttachment("site@zenrotro.test", "Zenrotro", "to@zenrotro.test", null, null, null, subject,
                false, true, null, null, xslFile, null, false, Form(), attachments);

            MimeMessage message = servers.Received(subject);
            Assert.Contains("<td>Ana Souza</td>", message.HtmlBody);
            MimePart attachment = message.Attachments.OfType<MimePart>().Single();
            Assert.Equal("lista.txt", attachment.FileName);
            Assert.Equal("text/plain", attachment.ContentType.MimeType);
        }

        [Fact]
        public void SendFromFormCollectionAttachment_SendsTheBodyAndTheFormAsAnexoHtm()
        {
            string subject = Subject();

            // HTML is off and a plain body is given, so the rendered form is expected to go out as
            // an HTML attachment instead of as the body.
            MailMessage.SendFromFormCollectionAttachment("site@zenrotro.test", "Zenrotro", "to@zenrotro.test", null, null, null, subject,
                false, false, "Segue o formulario.", null, null, xslFile, null, false, Form());

            MimeMessage message = servers.Received(subject);
            Assert.Equal("Segue o formulario.", message.TextBody.TrimEnd());
            // The cast throws if the attachment is not a TextPart, which checks that the rendered
            // form is sent as text rather than as binary.
            var attachment = (TextPart) message.Attachments.Single();
            Assert.Equal("Anexo.htm", attachment.FileName);
            Assert.Equal("text/html", attachment.ContentType.MimeType);
            Assert.Contains("<td>Ana Souza</td>", attachment.Text);
        }

        [Fact]
        public void Send_PassesAFailureOnAsExceptionWithItsMessage()
        {
            // Assert.Throws matches the exact type, so the invalid To address must surface as a
            // plain Exception, not a subclass. Its message must carry the wording of the
            // address-format error.
            var ex = Assert.Throws<Exception>(() => MailMessage.Send("site@zenrotro.test", "Zenrotro", "not an address", null, null, null,
                Subject(), false, false, "body", null, null, null));

            Assert.Contains("not in the form required for an e-mail address", ex.Message);
        }
    }
}
