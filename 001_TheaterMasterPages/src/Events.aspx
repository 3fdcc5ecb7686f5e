<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Events.aspx.cs" Inherits="Theater_MasterPages.Events" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Events</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Events</h1>
        <asp:Button ID="btnAll" runat="server" Text="All" OnClick="btnAll_Click" />
        <asp:Repeater ID="rptLinks" runat="server" DataSourceID="SqlDataSource_Performance">
            <ItemTemplate>
                <a href='Events.aspx?qsPerformId=<%# Eval("PerformanceId") %>'><%# Eval("PerformanceName") %></a>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Calendar ID="calFilterByMonth" runat="server" />
        <asp:Button ID="btnFilterByMonth" runat="server" Text="Filter by month" OnClick="btnFilterByMonth_Click" />
        <asp:Repeater ID="rptEvents" runat="server" DataSourceID="SqlDataSource_Performance" OnItemDataBound="rptEvents_ItemDataBound">
            <ItemTemplate>
                <h2><%# Eval("PerformanceName") %></h2>
                <asp:Image ID="imgPerformance" runat="server" AlternateText='<%# Eval("PerformanceName") %>' />
                <p>Base price: <%# Eval("BasePrice") %></p>
                <asp:Button ID="btnReserve" runat="server" Text="Reserve" CommandArgument='<%# Eval("PerformanceId") %>' OnCommand="btnReserve_Click" />
            </ItemTemplate>
        </asp:Repeater>
        <asp:SqlDataSource ID="SqlDataSource_Performance" runat="server" ConnectionString="<%$ ConnectionStrings:TheaterConnectionString %>"
            SelectCommand="SELECT * FROM [Performance] ORDER BY [PerformanceName]" />
    </form>
</body>
</html>
