namespace Vision.Defs.OracleSpecific
{
    using Oracle.DataAccess.Types;

    /// <summary>
    /// La razon por que usamos esta interfaz es porque si referenciamos la clase OracleNumber directamente en el 
    /// codigo de Vision, esto va a generar un error cada vez que el Server este usando el dll "Oracle.DataAccess.dll"
    /// pero los clientes no tengan una referencia a este dll. El error es una excepción global del tipo 
    /// "FileNotFoundException".
    /// 
    /// Cuando el ObjectLayer se encuentre preparando los parametros para una SP y se le pase un valor de tipo OracleNumber 
    /// entonces esto internamente utilizara una referencia directa a la clase en Oracle.DataAccess.dll pero para todos 
    /// los otros casos esto deberia de funcionar adecuadamente sin necesidad de una referencia a Oracle.DataAccess.dll
    /// 
    /// </summary>
    internal interface IOracleNumberFactory
    {
        /// <summary>
        /// Implementations must return OracleNumber from Oracle.DataAccess, so only code that holds
        /// a reference to that assembly can implement or call these members.
        /// </summary>
        OracleNumber FromInt32(int number);
        /// <summary>
        /// Taking a decimal lets a value with a fractional part reach the provider without first
        /// going through a floating-point type.
        /// </summary>
        OracleNumber FromDecimal(decimal number);
    }
}
