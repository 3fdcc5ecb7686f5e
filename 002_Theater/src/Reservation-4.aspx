<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reservation-4.aspx.cs" Inherits="Theater.Reservation_4" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Reservation</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Reservation</h1>
        <p>Performance:
            <asp:DropDownList ID="ddlPerformance" runat="server" AutoPostBack="true" DataSourceID="SqlDataSource_Performance"
                DataTextField="PerformanceName" DataValueField="PerformanceId" OnSelectedIndexChanged="ddlPerformance_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="reqPerformance" runat="server" ControlToValidate="ddlPerformance" ErrorMessage="Choose a performance" />
        </p>
        <p>Date:
            <asp:DropDownList ID="ddlDate" runat="server" DataSourceID="SqlDataSource_DateList" DataTextField="PerformDate" DataTextFormatString="{0:d}" DataValueField="PerformDate" />
        </p>
        <asp:Calendar ID="calPerformDate" runat="server" OnDayRender="calPerformDate_DayRender" />
        <p>Zone:
            <asp:RadioButtonList ID="rblZones" runat="server" AutoPostBack="true" DataSourceID="SqlDataSource_Zone"
                DataTextField="ZoneName" DataValueField="ZoneId" OnSelectedIndexChanged="rblZones_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="reqZone" runat="server" ControlToValidate="rblZones" ErrorMessage="Choose a zone" />
        </p>
        <p><asp:CheckBox ID="chkMember" runat="server" Text="Member" AutoPostBack="true" OnCheckedChanged="chkMember_CheckedChanged" /></p>
        <p>Tickets:
            <asp:TextBox ID="txtNoOfTickets" runat="server" />
            <asp:RequiredFieldValidator ID="reqTickets" runat="server" ControlToValidate="txtNoOfTickets" ErrorMessage="Enter the number of tickets" />
            <asp:CompareValidator ID="cmpTickets" runat="server" ControlToValidate="txtNoOfTickets" Operator="DataTypeCheck" Type="Integer"
                ErrorMessage="The number of tickets is a whole number" />
        </p>
        <asp:Button ID="btnClear" runat="server" Text="Clear" CausesValidation="false" OnClick="btnClear_Click" />
        <asp:Button ID="btnContinue" runat="server" Text="Continue" OnClick="btnContinue_Click" />
        <p>Base price: <asp:Label ID="lblBasePrice" runat="server" /></p>
        <p>Zone price: <asp:Label ID="lblZonePrice" runat="server" /></p>
        <p>Discount: <asp:Label ID="lblDiscount" runat="server" /></p>
        <p>Unit price: <asp:Label ID="lblUnitPrice" runat="server" /></p>
        <asp:SqlDataSource ID="SqlDataSource_Performance" runat="server" ConnectionString="<%$ ConnectionStrings:TheaterConnectionString %>"
            SelectCommand="SELECT * FROM [Performance] ORDER BY PerformanceName" />
        <asp:SqlDataSource ID="SqlDataSource_Dates" runat="server" ConnectionString="<%$ ConnectionStrings:TheaterConnectionString %>" />
        <asp:SqlDataSource ID="SqlDataSource_DateList" runat="server" ConnectionString="<%$ ConnectionStrings:TheaterConnectionString %>"
            SelectCommand="SELECT * FROM [PerformDate] WHERE [PerformanceId] = @PerformanceId">
            <SelectParameters>
                <asp:ControlParameter Name="PerformanceId" ControlID="ddlPerformance" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource_Zone" runat="server" ConnectionString="<%$ ConnectionStrings:TheaterConnectionString %>"
            SelectCommand="SELECT * FROM [Zone]" />
    </form>
</body>
</html>
