<%@ Page Language="C#" MasterPageFile="~/Main.Master" Inherits="Microsoft.SOLVIREN.BitlockerRecovery.SS.Agreement" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p>The recovery password you retrieve is for a machine that you are allowed to unlock. Every retrieval is recorded,
    and you, your manager and the machine's owner are told by mail.</p>
    <asp:Button runat="server" Text="I Accept" OnClick="btnAccept_Click" />
    <asp:Button ID="btnDontAgree" runat="server" Text="I Do Not Accept" OnClick="btnNotAccept_Click" />
</asp:Content>
