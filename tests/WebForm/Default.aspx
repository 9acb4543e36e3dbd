<%@ Page Language="C#" %>
<%-- Test page, not part of the site: posts its controls through MailMessage.SendFromHtmlForm. --%>
<script runat="server">
    protected void btnEnviar_Click(object sender, EventArgs e)
    {
        minoNia.Web.Tools.MailMessage.SendFromHtmlForm("site@zenrotro.test", "Zenrotro", "to@zenrotro.test", null, null, null,
            "Formulario " + txtNome.Text, false, true, null, null, "~/Default.xsl", "~/App_Data/", form1);
        lblResultado.Text = "Enviado";
    }
</script>
<html>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="txtNome" runat="server" />
        <asp:DropDownList ID="ddlPais" runat="server">
            <asp:ListItem Value="BR" />
            <asp:ListItem Value="PT" />
        </asp:DropDownList>
        <asp:CheckBox ID="chkNovidades" runat="server" />
        <asp:RadioButton ID="rdbEmpresa" GroupName="tipo" runat="server" />
        <asp:Button ID="btnEnviar" Text="Enviar" OnClick="btnEnviar_Click" runat="server" />
        <asp:Label ID="lblResultado" runat="server" />
    </form>
</body>
</html>
