namespace PrireNor.PM.BusinessLogic.Util {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    public enum ObjectType {
        
        /// <remarks/>
        VirtualServer,
        
        /// <remarks/>
        ContentDatabase,
        
        /// <remarks/>
        SiteCollection,
        
        /// <remarks/>
        Site,
        
        /// <remarks/>
        List,
        
        /// <remarks/>
        Folder,
        
        /// <remarks/>
        ListItem,
        
        /// <remarks/>
        ListItemAttachments,
    }
}
