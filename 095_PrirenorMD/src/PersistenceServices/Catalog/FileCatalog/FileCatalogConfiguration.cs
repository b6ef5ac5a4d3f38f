namespace Prirenor.MD.PersistenceServices.Catalog.FileCatalog
{
    /// <summary>
    /// Clase para manejar la configuración del catalogo por archivos.
    /// </summary>
    public class FileCatalogConfiguration
    {
        /// <summary>
        /// Obtiene el directorio de trabajo de los archivos XML.
        /// </summary>
        /// <value>Directorio de trabajo de los archivos XML.</value>
        public string FileCatalogFolder
        {
            get
            {
                return _fileCatalogFolder;
            }
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase.
        /// </summary>
        public FileCatalogConfiguration()
        {
            // A fixed folder with no setting to change it; every instance points to the same
            // place.
            _fileCatalogFolder = "C:\\PrirenorWorkSpace";           
        }

        private string _fileCatalogFolder;
    }
}
