using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Web.Mvc;
using System.Web.UI;

namespace minoNia.Web.Tools
{
    /// <summary>
    /// Componente para enviar e-mail
    /// </summary>
    public class MailMessage
    {
        /// <summary>
        /// Metodo que realiza o envio das mensagens
        /// </summary>
        /// <param name="fromAddress">Endereço de email que esta enviando o email</param>
        /// <param name="fromName">Nome que aparecer no email que esta sendo enviado</param>
        /// <param name="mailTo">Endereço de email do destinatario</param>
        /// <param name="mailCc">Endereço de email de quem esta recebendo copia do email</param>
        /// <param name="mailBcc">Endereço de email de quem esta recebendo copia oculta do email </param>
        /// <param name="replyTo">Endereço de email para o qual dever ser direcionado a resposta do email</param>
        /// <param name="mailSubject">Assunto do email</param>
        /// <param name="enableSsl">se o email será enviado como seguro </param>
        /// <param name="isBodyHtml">Indica se o corpo do email está em formato Html</param>
        /// <param name="body">Texto que irá no corpo do email</param>
        /// <param name="smtpUserName">Credenciais de acesso ao SMTP do usuario</param>
        /// <param name="smtpPassword">Credenciais de acesso ao SMTP do password</param>
        /// <param name="attachmentsList">Lista de anexos</param>
        public static void Send(string fromAddress,
                                string fromName,
                                string mailTo,
                                string mailCc,
                                string mailBcc,
                                string replyTo,
                                string mailSubject,
                                Boolean enableSsl, 
                                Boolean isBodyHtml,
                                string body,
                                string smtpUserName,
                                string smtpPassword,
                                List<Attachments> attachmentsList)
        {
            // Host and port come from the application's mail settings, because they are not set
            // here.
            var smtpClient = new SmtpClient();
            var mailMessage = new System.Net.Mail.MailMessage();

            try
            {
                // fromAddress and fromName must not be null.
                mailMessage.From = new MailAddress(fromAddress.ToString(), fromName.ToString());

                // Several recipients may be given in one string separated by ';'. Empty or blank
                // pieces such as a trailing ';' or '; ' are skipped.
                if (!string.IsNullOrEmpty(mailTo))
                    foreach (string address in mailTo.Split(';'))
                        if (!string.IsNullOrWhiteSpace(address))
                            mailMessage.To.Add(address.Trim());

                if (!string.IsNullOrEmpty(mailCc))
                    foreach (string address in mailCc.Split(';'))
                        if (!string.IsNullOrWhiteSpace(address))
                            mailMessage.CC.Add(address.Trim());

                if (!string.IsNullOrEmpty(mailBcc))
                    foreach (string address in mailBcc.Split(';'))
                        if (!string.IsNullOrWhiteSpace(address))
                            mailMessage.Bcc.Add(address.Trim());

                // Only one reply address is used. It is not split on ';' as the recipient lists
                // are.
                if (!string.IsNullOrEmpty(replyTo))
                    mailMessage.ReplyTo = new MailAddress(replyTo);

                mailMessage.Subject = mailSubject;
                // isBodyHtml should match the body: XSL output is HTML, while SendMailReport
                // passes a plain link.
                mailMessage.IsBodyHtml = isBodyHtml;
                mailMessage.Body = body;

                // Null means no attachments. Each item's FileContent stream is read when the
                // message is sent, so it must stay open until then; disposing the message closes it.
                if (attachmentsList != null)
                {
                    foreach (Attachments a in attachmentsList)
                    {
                        // The cleaned name is used both for the MIME type lookup and as the
                        // attachment name shown to the recipient.
                        string name = minoNia.Text.String.ReplaceSpecialASCIICharacter(a.FileName);

                        // The MIME type is chosen from the file name, so the extension decides how
                        // the mail client opens the file.
                        var ct = new System.Net.Mime.ContentType(minoNia.Net.Mime.GetType(name));

                        ct.Name = name;
                        var attachment = new Attachment(a.FileContent, ct);
                        System.Net.Mime.ContentDisposition disposition = attachment.ContentDisposition;

                        //Responsavel por pegar as datas dos arquivos
                        if (File.Exists(name))
                        {
                            disposition.CreationDate = File.GetCreationTime(name);
                            // The dates are read from the local disk using the attachment name,
                            // relative to the process working directory, not from the stream
                            // content, and only when a file of that name is there.
                            disposition.ModificationDate = File.GetLastWriteTime(name);
                            disposition.ReadDate = File.GetLastAccessTime(name);
                        }

                        mailMessage.Attachments.Add(attachment);
                    }
                }

                // Credentials are set only when both user name and password are filled in.
                // Otherwise the client keeps its configured or default credentials.
                if (!string.IsNullOrEmpty(smtpUserName) && !string.IsNullOrEmpty(smtpPassword))
                    smtpClient.Credentials = new NetworkCredential(smtpUserName, smtpPassword);
                // When SSL is on, the server must support it, or Send fails.
                smtpClient.EnableSsl = enableSsl;
                smtpClient.Send(mailMessage);
            }
            catch (Exception ex)
            {
                // Only the message text of the failure is passed on to the caller.
                throw new Exception(ex.Message);
            }
            finally
            {
                mailMessage.Dispose();
                smtpClient.Dispose();
            }
        }

        /// <summary>
        /// Metodo que realiza o envio das mensagens
        /// </summary>
        /// <param name="fromAddress">Endereço de email que esta enviando o email</param>
        /// <param name="fromName">Nome que aparecer no email que esta sendo enviado</param>
        /// <param name="mailTo">Endereço de email do destinatario</param>
        /// <param name="mailCc">Endereço de email de quem esta recebendo copia do email</param>
        /// <param name="mailBcc">Endereço de email de quem esta recebendo copia oculta do email </param>
        /// <param name="replyTo">Endereço de email para o qual dever ser direcionado a resposta do email</param>
        /// <param name="mailSubject">Assunto do email</param>
        /// <param name="enableSsl">se o email será enviado como seguro </param>
        /// <param name="isBodyHtml">Indica se o corpo do email está em formato Html</param>
        /// <param name="smtpUserName">Credenciais de acesso ao SMTP do usuario</param>
        /// <param name="smtpPassword">Credenciais de acesso ao SMTP do password</param>
        /// <param name="xslFile">local do arquivo xsl com o template do email, no Servidor</param>
        /// <param name="xmlSavePath">caminha para salvar o xml (gerado pelo serviço) que tem os dados do formulario</param>
        /// <param name="containerControl">Controle principal do HtmlForm</param>
        public static void SendFromHtmlForm(string fromAddress,
                                            string fromName,
                                            string mailTo,
                                            string mailCc,
                                            string mailBcc,
                                            string replyTo,
                                            string mailSubject,
                                            Boolean enableSsl, 
                                            Boolean isBodyHtml,
                                            string smtpUserName,
                                            string smtpPassword,
                                            string xslFile,
                                            string xmlSavePath,
                                            Control containerControl)
        {
            try
            {
                // This path always saves the generated XML to disk; there is no flag to skip it.
                var xmlDocument = SendMailMessageFromHtmlForm.GetXml(xmlSavePath, containerControl);
                // The XSL path is mapped through the current HTTP request, so this works only
                // inside a web request.
                var output = SendMailMessageFromHtmlForm.TransformXml(xslFile, xmlDocument);

                // The transformed HTML becomes the body, and no attachments are sent.
                Send(fromAddress,
                     fromName,
                     mailTo,
                     mailCc,
                     mailBcc,
                     replyTo,
                     mailSubject,
                     enableSsl,
                     isBodyHtml,
                     Convert.ToString(output),
                     smtpUserName,
                     smtpPassword,
                     null);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Metodo que realiza o envio das mensagens
        /// </summary>
        /// <param name="fromAddress">Endereço de email que esta enviando o email</param>
        /// <param name="fromName">Nome que aparecer no email que esta sendo enviado</param>
        /// <param name="mailTo">Endereço de email do destinatario</param>
        /// <param name="mailCc">Endereço de email de quem esta recebendo copia do email</param>
        /// <param name="mailBcc">Endereço de email de quem esta recebendo copia oculta do email </param>
        /// <param name="replyTo">Endereço de email para o qual dever ser direcionado a resposta do email</param>
        /// <param name="mailSubject">Assunto do email</param>
        /// <param name="enableSsl">se o email será enviado como seguro </param>
        /// <param name="isBodyHtml">Indica se o corpo do email está em formato Html</param>
        /// <param name="smtpUserName">Credenciais de acesso ao SMTP do usuario</param>
        /// <param name="smtpPassword">Credenciais de acesso ao SMTP do password</param>
        /// <param name="xslFile">local do arquivo xsl com o template do email, no Servidor</param>
        /// <param name="xmlSavePath">caminha para salvar o xml (gerado pelo serviço) que tem os dados do formulario</param>
        /// <param name="saveXml">indica se o XML será salvo</param>
        /// <param name="formCollection">colecao com os dados do formulario</param>
        public static void SendFromFormCollection(string fromAddress,
                                                  string fromName,
                                                  string mailTo,
                                                  string mailCc,
                                                  string mailBcc,
                                                  string replyTo,
                                                  string mailSubject,
                                                  Boolean enableSsl, 
                                                  Boolean isBodyHtml,
                                                  string smtpUserName,
                                                  string smtpPassword,
                                                  string xslFile,
                                                  string xmlSavePath,
                                                  bool saveXml,
                                                  FormCollection formCollection)
        {
            try
            {
                // GetXml and TransformXml use the paths as given here, without mapping them
                // through the server.
                var xmlDocument = SendMailFormCollection.GetXml(xmlSavePath, saveXml, formCollection);
                var output = SendMailFormCollection.TransformXml(xslFile, xmlDocument);

                // Same flow as SendFromHtmlForm, with the XML built from the MVC form values.
                Send(fromAddress,
                     fromName,
                     mailTo,
                     mailCc,
                     mailBcc,
                     replyTo,
                     mailSubject,
                     enableSsl,
                     isBodyHtml,
                     Convert.ToString(output),
                     smtpUserName,
                     smtpPassword,
                     null);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Metodo que realiza o envio das mensagens com lista de attachment
        /// </summary>
        /// <param name="fromAddress">Endereço de email que esta enviando o email</param>
        /// <param name="fromName">Nome que aparecer no email que esta sendo enviado</param>
        /// <param name="mailTo">Endereço de email do destinatario</param>
        /// <param name="mailCc">Endereço de email de quem esta recebendo copia do email</param>
        /// <param name="mailBcc">Endereço de email de quem esta recebendo copia oculta do email </param>
        /// <param name="replyTo">Endereço de email para o qual dever ser direcionado a resposta do email</param>
        /// <param name="mailSubject">Assunto do email</param>
        /// <param name="enableSsl">se o email será enviado como seguro </param>
        /// <param name="isBodyHtml">Indica se o corpo do email está em formato Html</param>
        /// <param name="smtpUserName">Credenciais de acesso ao SMTP do usuario</param>
        /// <param name="smtpPassword">Credenciais de acesso ao SMTP do password</param>
        /// <param name="xslFile">local do arquivo xsl com o template do email, no Servidor</param>
        /// <param name="xmlSavePath">caminha para salvar o xml (gerado pelo serviço) que tem os dados do formulario</param>
        /// <param name="saveXml">indica se o XML será salvo</param>
        /// <param name="formCollection">colecao com os dados do formulario</param>
        /// <param name="attach">List<Attachments> arquivos em attachments</param>
        public static void SendFromFormCollectionListAttachment(string fromAddress,
                                                                           string fromName,
                                                                           string mailTo,
                                                                           string mailCc,
                                                                           string mailBcc,
                                                                           string replyTo,
                                                                           string mailSubject,
                                                                           Boolean enableSsl, 
                                                                           Boolean isBodyHtml,
                                                                           string smtpUserName,
                                                                           string smtpPassword,
                                                                           string xslFile,
                                                                           string xmlSavePath,
                                                                           bool saveXml,
                                                                           FormCollection formCollection,
                                                                           List<Attachments> attach)
        {
            try
            {
                // The XML and the transform are built the same way as in SendFromFormCollection;
                // only the attachment list differs.
                var xmlDocument = SendMailFormCollection.GetXml(xmlSavePath, saveXml, formCollection);
                var output = SendMailFormCollection.TransformXml(xslFile, xmlDocument);

                // The caller's attachment list is passed straight to Send; null is allowed and
                // means no attachments.
                Send(fromAddress,
                     fromName,
                     mailTo,
                     mailCc,
                     mailBcc,
                     replyTo,
                     mailSubject,
                     enableSsl,
                     isBodyHtml,
                     Convert.ToString(output),
                     smtpUserName,
                     smtpPassword,
                     attach);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Metodo que realiza o envio das mensagens com lista de attachment
        /// </summary>
        /// <param name="fromAddress">Endereço de email que esta enviando o email</param>
        /// <param name="fromName">Nome que aparecer no email que esta sendo enviado</param>
        /// <param name="mailTo">Endereço de email do destinatario</param>
        /// <param name="mailCc">Endereço de email de quem esta recebendo copia do email</param>
        /// <param name="mailBcc">Endereço de email de quem esta recebendo copia oculta do email </param>
        /// <param name="replyTo">Endereço de email para o qual dever ser direcionado a resposta do email</param>
        /// <param name="mailSubject">Assunto do email</param>
        /// <param name="enableSsl">se o email será enviado como seguro </param>
        /// <param name="isBodyHtml">Indica se o corpo do email está em formato Html</param>
        /// <param name="smtpUserName">Credenciais de acesso ao SMTP do usuario</param>
        /// <param name="smtpPassword">Credenciais de acesso ao SMTP do password</param>
        /// <param name="xslFile">local do arquivo xsl com o template do email, no Servidor</param>
        /// <param name="xmlSavePath">caminha para salvar o xml (gerado pelo serviço) que tem os dados do formulario</param>
        /// <param name="saveXml">indica se o XML será salvo</param>
        /// <param name="formCollection">colecao com os dados do formulario</param>
        /// <param name="bodyContent">conteudo do corpo do email</param>
        public static void SendFromFormCollectionAttachment(string fromAddress,
                                                            string fromName,
                                                            string mailTo,
                                                            string mailCc,
                                                            string mailBcc,
                                                            string replyTo,
                                                            string mailSubject,
                                                            Boolean enableSsl, 
                                                            Boolean isBodyHtml,
                                                            string bodyContent,
                                                            string smtpUserName,
                                                            string smtpPassword,
                                                            string xslFile,
                                                            string xmlSavePath,
                                                            bool saveXml,
                                                            FormCollection formCollection)
        {
            try
            {
                // Here the transformed form data goes into an attachment, while the body is the
                // caller's bodyContent.
                var xmlDocument = SendMailFormCollection.GetXml(xmlSavePath, saveXml, formCollection);
                var output = SendMailFormCollection.TransformXml(xslFile, xmlDocument);

                // Encoding.Default is the server's ANSI code page, so characters outside it are
                // lost in the attached file.
                var contrato = System.Text.Encoding.Default.GetBytes(output.ToString());

                var attach = new List<Attachments>();
                // The fixed name ".htm" gives the attachment an HTML content type through the
                // extension lookup in Send.
                attach.Add(new Attachments { FileName = "Anexo.htm", FileContent = new MemoryStream(contrato) });


                // isBodyHtml applies to bodyContent only, not to the attached file.
                Send(fromAddress,
                     fromName,
                     mailTo,
                     mailCc,
                     mailBcc,
                     replyTo,
                     mailSubject,
                     enableSsl,
                     isBodyHtml,
                     bodyContent,
                     smtpUserName,
                     smtpPassword,
                     attach);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
