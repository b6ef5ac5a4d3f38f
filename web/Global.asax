<%@ Application Language="C#" Inherits="PrireNor.UI.WFBiz.CGlobalAsax" %>
<script runat="server">
    // The work portal's concrete application class: CGlobalAsax (042) runs the start and the per-request
    // pipeline; it only asks for the application, which is built like the other starts build theirs:
    // 059's ApplicationFactory over 025's module list, on 068's database configuration read from the
    // settings (PROVIDERTYPE and DSNDB in web.config).
    protected override PrireNor.Web.Injection.IRestApplication BuildInjector()
    {
        return Prirenor.DependencyInjector.ApplicationFactory.Instance.BuildApplication<PrireNor.UI.LorbeRiaApplication>(
            new PrireNor.Web.Modules.LorbeRiaApplicationBuilder(new Prirenor.DA.CConfiguration()));
    }
</script>
