using System;

namespace minoNia.Web.Tools
{
    /// <summary>
    /// Componente para enviar e-mail com os dados do formulario.
    /// </summary>
    public class SendMailReport : MailMessage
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
        /// <param name="link">Link</param>
        /// <param name="enableSsl">se o email será enviado como seguro </param>
        /// <param name="isBodyHtml">Indica se o corpo do email está em formato Html</param>
        /// <param name="smtpUserName">Credenciais de acesso ao SMTP do usuario</param>
        /// <param name="smtpPassword">Credenciais de acesso ao SMTP do password</param>
        public static void Send(string fromAddress,
                                string fromName,
                                string mailTo,
                                string mailCc,
                                string mailBcc,
                                string replyTo,
                                string mailSubject,
                                string link,
                                Boolean enableSsl, 
                                Boolean isBodyHtml,
                                string smtpUserName,
                                string smtpPassword)
        {
            try
            {
                // The link is sent as the whole body, with no template and no attachments. Set
                // isBodyHtml to match the link's format.
                MailMessage.Send(fromAddress,
                     fromName,
                     mailTo,
                     mailCc,
                     mailBcc,
                     replyTo,
                     mailSubject,
                     enableSsl,
                     isBodyHtml,
                     link,
                     smtpUserName,
                     smtpPassword,
                     null);
            }
            catch (Exception ex)
            {
                // Like the base class, only the message text of the failure is passed on.
                throw new Exception(ex.Message);
            }
        }
    }
}
