<%@ Application Language="C#" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        com.zenteza.onestep.logger.SetupLog.Setup();
    }
</script>
