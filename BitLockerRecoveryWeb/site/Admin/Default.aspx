<%@ Page Language="C#" MasterPageFile="~/AdminMain.master" Inherits="Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblMessage" runat="server" />
    <asp:MultiView ID="mvSearch" runat="server" ActiveViewIndex="0">
        <asp:View ID="vwSearch" runat="server">
            <asp:Label ID="Label7" runat="server" Text="Recovery key ID or machine name:" AssociatedControlID="SearchValue" />
            <asp:TextBox ID="SearchValue" runat="server" Columns="40" />
            <asp:Label ID="Label8" runat="server" Text="Requested for (domain\alias):" AssociatedControlID="RequestedFor" />
            <asp:TextBox ID="RequestedFor" runat="server" />
            <asp:Button ID="btnSubmit" runat="server" Text="Search" ValidationGroup="valiAllValidations" OnClick="btnSubmit_OnClick" />
            <asp:RegularExpressionValidator ID="regexValideGUID" runat="server" ControlToValidate="SearchValue"
                ValidationGroup="valiAllValidations" Display="None" ErrorMessage="Enter a recovery key ID or a machine name."
                ValidationExpression="^[0-9A-Za-z\-]+$" />
            <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="RequestedFor"
                ValidationGroup="valiAllValidations" Display="None" ErrorMessage="Requested for has the form domain\alias."
                ValidationExpression="^[^\\]+\\[^\\]+$" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="RequestedFor"
                ValidationGroup="valiAllValidations" Display="None" ErrorMessage="Enter whom the key is requested for." />
            <asp:RequiredFieldValidator ID="reqGUID" runat="server" ControlToValidate="SearchValue"
                ValidationGroup="valiAllValidations" Display="None" ErrorMessage="Enter a recovery key ID or a machine name." />
            <asp:ValidationSummary ID="valiAllValidations" runat="server" ValidationGroup="valiAllValidations" />
        </asp:View>
        <asp:View ID="vwResults" runat="server">
            <asp:GridView ID="Results" runat="server" AutoGenerateColumns="false" DataKeyNames="MachineName,Owner,RecoveryGUID,KeyPackage,TPMHash">
                <Columns>
                    <asp:BoundField DataField="MachineName" HeaderText="Machine name" />
                    <asp:BoundField DataField="Owner" HeaderText="Owner" />
                    <asp:BoundField DataField="RecoveryGUID" HeaderText="Recovery key ID" />
                    <asp:BoundField DataField="RecoveryPasswordString" HeaderText="Recovery password" />
                    <asp:BoundField DataField="VolumeGUID" HeaderText="Volume ID" />
                    <asp:BoundField DataField="TimeStamp" HeaderText="Stored" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:Button runat="server" Text="Download Key Package" OnClick="btnDownloadKeyPackage_OnClick" />
                            <asp:Button runat="server" Text="Download TPM Owner File" OnClick="btnDownloadTPM_OnClick" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:DetailsView ID="dvResult" runat="server" />
            <asp:Button ID="Button1" runat="server" Text="Back" OnClick="btnBack_OnClick" />
            <asp:Label ID="Label2" runat="server" Text="Help: " /><asp:Literal ID="FAQLink" runat="server" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
