<%@ Page Language="C#" MasterPageFile="~/Main.Master" Inherits="Microsoft.SOLVIREN.BitlockerRecovery.SS.FAQ" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="Label1" runat="server" Text="Frequently Asked Questions" /></h2>
    <asp:Repeater ID="FAQRepeater" runat="server">
        <ItemTemplate><div class="FAQ"><%# Eval("FAQText") %></div></ItemTemplate>
    </asp:Repeater>
</asp:Content>
