<%@ Page Language="C#" MasterPageFile="~/AdminMain.master" Inherits="Microsoft.SOLVIREN.BitlockerRecovery.SS.Admin.FAQ" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Menu ID="Menu1" runat="server" Orientation="Horizontal" OnMenuItemClick="Menu1_MenuItemClick">
        <Items>
            <asp:MenuItem Text="FAQ" Value="0" />
            <asp:MenuItem Text="Email Templates" Value="1" />
            <asp:MenuItem Text="Archival" Value="2" />
        </Items>
    </asp:Menu>
    <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0">
        <asp:View ID="FAQTab" runat="server">
            <asp:GridView ID="FAQEdit" runat="server" AutoGenerateColumns="false" DataKeyNames="FAQID" ShowFooter="true"
                OnRowCommand="FAQEdit_RowCommand" OnRowEditing="FAQEdit_RowEditing" OnRowCancelingEdit="FAQEdit_RowCancelingEdit"
                OnRowUpdating="FAQEdit_RowUpdating" OnRowDeleting="FAQEdit_RowDeleting">
                <Columns>
                    <asp:TemplateField HeaderText="FAQ">
                        <ItemTemplate><%# Eval("FAQText") %></ItemTemplate>
                        <EditItemTemplate>
                            <asp:TextBox ID="txtEditFAQ" runat="server" TextMode="MultiLine" Columns="80" Text='<%# Bind("FAQText") %>' />
                            <asp:RequiredFieldValidator runat="server" ControlToValidate="txtEditFAQ" ValidationGroup="vgEditFAQ" ErrorMessage="Enter the FAQ text." />
                        </EditItemTemplate>
                        <FooterTemplate>
                            <asp:TextBox ID="txtNewFAQ" runat="server" TextMode="MultiLine" Columns="80" />
                            <asp:RequiredFieldValidator runat="server" ControlToValidate="txtNewFAQ" ValidationGroup="vgAddFAQ" ErrorMessage="Enter the FAQ text." />
                            <asp:Button runat="server" Text="Add" CommandName="AddNew" ValidationGroup="vgAddFAQ" />
                        </FooterTemplate>
                    </asp:TemplateField>
                    <asp:CommandField ButtonType="Button" ShowEditButton="true" ShowDeleteButton="true" ValidationGroup="vgEditFAQ" />
                </Columns>
            </asp:GridView>
        </asp:View>
        <asp:View ID="EmailTab" runat="server">
            <asp:ListBox ID="lstTemplates" runat="server" DataTextField="NotificationType" DataValueField="NotificationID" Rows="4" />
            <asp:Button ID="SelectEmail" runat="server" Text="Select" OnClick="SelectEmail_OnClick" />
            <asp:TextBox ID="txtNotificationID" runat="server" ReadOnly="true" />
            <p>From: <asp:TextBox ID="txtFrom" runat="server" />
            <asp:RequiredFieldValidator ID="reqGUID" runat="server" ControlToValidate="txtFrom" ValidationGroup="vgEditEmail" Display="None" ErrorMessage="Enter the sender." /></p>
            <p><asp:Label ID="Label1" runat="server" Text="Subject:" /> <asp:TextBox ID="txtSubject" runat="server" Columns="80" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtSubject" ValidationGroup="vgEditEmail" Display="None" ErrorMessage="Enter the subject." /></p>
            <p><asp:Label ID="Label2" runat="server" Text="Message:" /> <asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Columns="80" Rows="10" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtMessage" ValidationGroup="vgEditEmail" Display="None" ErrorMessage="Enter the message." /></p>
            <asp:Button ID="PreviewEmail" runat="server" Text="Preview" OnClick="PreviewEmail_OnClick" />
            <asp:Button ID="SaveEmail" runat="server" Text="Save" ValidationGroup="vgEditEmail" OnClick="SaveEmail_OnClick" />
            <asp:ValidationSummary ID="valiEditEmail" runat="server" ValidationGroup="vgEditEmail" />
            <div><asp:Literal ID="ltPreview" runat="server" /></div>
        </asp:View>
        <asp:View ID="ArchiveTab" runat="server">
            Days to keep: <asp:TextBox ID="txtDays" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtDays" ValidationGroup="vgEditDays" Display="None" ErrorMessage="Enter the number of days." />
            <asp:RegularExpressionValidator ID="regexDays" runat="server" ControlToValidate="txtDays" ValidationGroup="vgEditDays" Display="None" ErrorMessage="The days are a whole number." ValidationExpression="^\d+$" />
            <asp:Button runat="server" Text="Save Days" ValidationGroup="vgEditDays" OnClick="ArchiveSubmit_OnClick" />
            <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="vgEditDays" />
        </asp:View>
    </asp:MultiView>
</asp:Content>
