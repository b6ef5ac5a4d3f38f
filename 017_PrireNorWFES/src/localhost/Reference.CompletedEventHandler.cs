namespace PrireNor.WFES.localhost {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    public delegate void getCurrentAsynchWorkitemCompletedEventHandler(object sender, getCurrentAsynchWorkitemCompletedEventArgs e);
}
