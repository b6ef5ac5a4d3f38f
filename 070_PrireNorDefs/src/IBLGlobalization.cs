using System;

namespace PrireNor.Defs
{
    /// <summary>
    /// Every method returns a new DateTime; none of them changes the value it is given.
    /// </summary>
    public interface IBLGlobalization : IDisposable
    {
        ///<summary>
        ///Translate the given client's time to server time.
        ///</summary>
        ///<param name="clientDateTime">A time as specified by the client.</param>
        ///<returns>Converted date time instance.</returns>
        DateTime ClientDateToServerDate(DateTime clientDateTime);

        ///<summary>
        ///Translate the given user time to server time.
        ///</summary>
        ///<param name="userDateTime">A time as specified by the user.</param>
        ///<returns>Converted date time instance.</returns>
        DateTime UserDateToServerDate(DateTime userDateTime);

        ///<summary>
        ///Translate the given server time to client time.
        ///</summary>
        ///<param name="serverDateTime">A time as specified by the server.</param>
        ///<returns>Converted date time instance.</returns>
        DateTime ServerDateToClientDate(DateTime serverDateTime);

        ///<summary>
        ///Translate the given user's time to client time.
        ///</summary>
        ///<param name="userDateTime">A time as specified by the user.</param>
        ///<returns>Converted date time instance.</returns>
        DateTime UserDateToClientDate(DateTime userDateTime);

        ///<summary>
        ///Translate the given client time to user time.
        ///</summary>
        ///<param name="clientDateTime">A time as specified by the client.</param>
        ///<returns>Converted date time instance.</returns>
        DateTime ClientDateToUserDate(DateTime clientDateTime);

        ///<summary>
        ///Translate the given server time to user time.
        ///</summary>
        ///<param name="serverDateTime">A time as specified by the server.</param>
        ///<returns>Converted date time instance.</returns>
        DateTime ServerDateToUserDate(DateTime serverDateTime);

        ///<summary>
        ///Converts a given time in the from timezone to a target timezone
        ///</summary>
        ///<param name="fromDateTime">Specified timezone date time instance to conver.</param>
        ///<param name="fromTimeZone">Source timezone</param>
        ///<param name="toTimeZone">Target timezone</param>
        ///<returns>Converted date time instance.</returns>
        DateTime ToTimeZone(DateTime fromDateTime, string fromTimeZone, string toTimeZone);
    }
}
