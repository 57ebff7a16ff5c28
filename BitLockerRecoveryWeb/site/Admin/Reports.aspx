<%@ Page Language="C#" MasterPageFile="~/AdminMain.master" Inherits="Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin.Reports" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Menu ID="Menu1" runat="server" Orientation="Horizontal" OnMenuItemClick="Menu1_MenuItemClick">
        <Items>
            <asp:MenuItem Text="Summary" Value="0" />
            <asp:MenuItem Text="Detail" Value="1" />
        </Items>
    </asp:Menu>
    <asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
    <asp:MultiView ID="mvReports" runat="server" ActiveViewIndex="0">
        <asp:View ID="vwSummary" runat="server">
            <asp:Label ID="lblSummary" runat="server" Text="Summary report from" />
            <asp:TextBox ID="SummaryStartDate" runat="server" /> to <asp:TextBox ID="SummaryEndDate" runat="server" />
            <asp:Button ID="Button2" runat="server" Text="Show Summary" OnClick="SummaryReport_OnClick" />
            <p>Run on <asp:Label ID="dtSummary" runat="server" /></p>
            <asp:GridView ID="gvSummary" runat="server" />
        </asp:View>
        <asp:View ID="vwDetail" runat="server">
            <asp:Label ID="Label4" runat="server" Text="Detail report from" />
            <asp:TextBox ID="DetailStartDate" runat="server" /> to <asp:TextBox ID="DetailEndDate" runat="server" />
            <asp:Button ID="Button1" runat="server" Text="Show Detail" OnClick="DetailReport_OnClick" />
            <p>Run on <asp:Label ID="dtDetail" runat="server" /></p>
            <asp:GridView ID="gvDetail" runat="server" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
