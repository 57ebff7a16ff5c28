<%@ Page Language="C#" MasterPageFile="~/SelfService.Master" Inherits="BitLockerRecoveryWeb.SelfService" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="dummyfield" runat="server" Visible="false" />
    <asp:MultiView ID="mvSelfService" runat="server" ActiveViewIndex="0">
        <asp:View ID="vwSearch" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Recovery key ID:" AssociatedControlID="RecoveryGUID" />
            <asp:TextBox ID="RecoveryGUID" runat="server" Columns="40" />
            <asp:Button ID="btnSubmit" runat="server" Text="Submit" ValidationGroup="UserSearch" OnClick="btnSubmit_Click" />
            <asp:RegularExpressionValidator ID="regexValideGUID" runat="server" ControlToValidate="RecoveryGUID"
                ValidationGroup="UserSearch" Display="None" ErrorMessage="The recovery key ID has the form XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX."
                ValidationExpression="^[0-9A-Fa-f]{8}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{4}-[0-9A-Fa-f]{12}$" />
            <asp:RequiredFieldValidator ID="reqGUID" runat="server" ControlToValidate="RecoveryGUID"
                ValidationGroup="UserSearch" Display="None" ErrorMessage="Enter the recovery key ID." />
            <asp:ValidationSummary ID="valiAllValidations" runat="server" ValidationGroup="UserSearch" />
        </asp:View>
        <asp:View ID="vwResults" runat="server">
            <table>
                <tr><td><asp:Label ID="Label2" runat="server" Text="Machine name:" /></td><td><asp:Label ID="lblMachineName" runat="server" /></td></tr>
                <tr><td><asp:Label ID="Label3" runat="server" Text="Owner:" /></td><td><asp:Label ID="lblUser" runat="server" /></td></tr>
                <tr><td><asp:Label ID="Label4" runat="server" Text="Recovery key ID:" /></td><td><asp:Label ID="lblRecoveryGUID" runat="server" /></td></tr>
                <tr><td><asp:Label ID="Label7" runat="server" Text="Recovery password:" /></td><td><asp:Label ID="lblRecoveryPassword" runat="server" /></td></tr>
                <tr><td><asp:Label ID="Label5" runat="server" Text="Key package:" /></td>
                    <td><asp:Button ID="Button3" runat="server" Text="Download Key Package" OnClick="btnDownloadKeyPackage_OnClick" />
                        <asp:TextBox ID="hdKeyPackage" runat="server" Visible="false" /></td></tr>
                <tr><td><asp:Label ID="Label6" runat="server" Text="TPM owner file:" /></td>
                    <td><asp:Button ID="btnTPMHash" runat="server" Text="Download TPM Owner File" OnClick="btnDownloadTPM_OnClick" />
                        <asp:TextBox ID="hdTPMHash" runat="server" Visible="false" /></td></tr>
            </table>
            <asp:Button runat="server" Text="Back" OnClick="btnBack_OnClick" />
        </asp:View>
    </asp:MultiView>
    <asp:Label ID="lblMessage" runat="server" />
</asp:Content>
