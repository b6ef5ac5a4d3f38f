/*
 * Holds SQL text for reading roles, entities, and users together with their organization,
 * stakeholder, or role memberships. Each of the three user queries joins wfuser to itself twice to
 * get the boss's and the delegate's domain and username. Each also left-joins area and authlog,
 * and reports the latest authlog entry date for the @authEventType event as lastlogin. To make
 * that maximum work, every other selected column is in the GROUP BY, so each user-membership pair
 * gives one row. All three user queries keep only users whose enabled flag equals @enabled, skip
 * the user whose guiduser equals @guidAnomizatedUser, and sort by domain then username. Callers
 * must bind these parameters, and @enttype for the entity query.
 */
namespace PrireNor.Authorization.Managers
{
    public class UserAuthorizationUtilDA
    {
        /// <summary>
        /// Has no WHERE and no ORDER BY, so it returns every role in whatever order the database
        /// produces.
        /// </summary>
        public const string SELECT_ALL_ROLES =
            "\r\n\t\t\tSELECT roledisplayname, " +
            "\r\n\t\t\t\t   guidrole " +
            "\r\n\t\t\tFROM   role ";

        public const string SELECT_ALL_STAKEHOLDERS =
            "\r\n\t\t\tSELECT entdisplayname, " +
            "\r\n\t\t\t\t   guident " +
            "\r\n\t\t\tFROM   entity " +
            "\r\n\t\t\tWHERE  enttype = @enttype ";

        /// <summary>
        /// The userorg and org joins are LEFT JOINs, so a user with no organization still appears
        /// once, with null idorg, orgname and guidorganization. A user in two organizations appears
        /// twice. For example, a user in organizations 3 and 7 with five matching authlog rows
        /// gives two rows, each with lastlogin set to the latest of those five dates. The
        /// event-type test sits in the ON clause, so users with no login of that type stay in the
        /// result with a null lastlogin.
        /// </summary>
        public const string SELECT_ALLUSERS_ORGANIZATIONS =
            "\r\n\t\t\t\tSELECT    w.guiduser, " +
            "\r\n\t\t\t\t\t\t  w.iduser, " +
            "\r\n\t\t\t\t\t\t  w.domain, " +
            "\r\n\t\t\t\t\t\t  w.username, " +
            "\r\n\t\t\t\t\t\t  w.enabled, " +
            "\r\n\t\t\t\t\t\t  area.areadescription, " +
            "\r\n\t\t\t\t\t\t  userboss.domain        domainboss, " +
            "\r\n\t\t\t\t\t\t  userboss.username      usernameboss, " +
            "\r\n\t\t\t\t\t\t  userdelegated.domain   domaindelegated, " +
            "\r\n\t\t\t\t\t\t  userdelegated.username usernamedelegated, " +
            "\r\n\t\t\t\t\t\t  w.delegateenabled, " +
            "\r\n\t\t\t\t\t\t  w.enabledforassignation, " +
            "\r\n\t\t\t\t\t\t  Max(authlog.alentrydate) lastlogin," +
            "\r\n\t\t\t\t\t\t  us.idorg, " +
            "\r\n\t\t\t\t\t\t  e.orgname, " +
            "\r\n\t\t\t\t\t\t  e.guidorganization " +
            "\r\n\t\t\t\tFROM      wfuser w " +
            "\r\n\t\t\t\tLEFT JOIN userorg us " +
            "\r\n\t\t\t\tON        us.iduser = w.iduser " +
            "\r\n\t\t\t\tLEFT JOIN org e " +
            "\r\n\t\t\t\tON        e.idorg = us.idorg " +
            "\r\n\t\t\t\tLEFT JOIN area " +
            "\r\n\t\t\t\tON        w.idarea = area.idarea " +
            "\r\n\t\t\t\tLEFT JOIN wfuser userboss " +
            "\r\n\t\t\t\tON        userboss.iduser = w.idbossuser " +
            "\r\n\t\t\t\tLEFT JOIN wfuser userdelegated " +
            "\r\n\t\t\t\tON        userdelegated.iduser = w.iddelegate " +
            "\r\n\t\t\t\tLEFT JOIN authlog " +
            "\r\n\t\t\t\tON        authlog.iduser = w.iduser " +
            "\r\n\t\t\t\tAND       authlog.idautheventtype = @authEventType " +
            "\r\n\t\t\t\tWHERE     w.enabled = @enabled " +
            "\r\n\t\t\t\tAND       w.guiduser != @guidAnomizatedUser " +
            "\r\n\t\t\t\tGROUP BY  w.guiduser, " +
            "\r\n\t\t\t\t\t\t  w.iduser, " +
            "\r\n\t\t\t\t\t\t  w.domain, " +
            "\r\n\t\t\t\t\t\t  w.username, " +
            "\r\n\t\t\t\t\t\t  w.enabled, " +
            "\r\n\t\t\t\t\t\t  area.areadescription, " +
            "\r\n\t\t\t\t\t\t  userboss.domain, " +
            "\r\n\t\t\t\t\t\t  userboss.username, " +
            "\r\n\t\t\t\t\t\t  userdelegated.domain, " +
            "\r\n\t\t\t\t\t\t  userdelegated.username , " +
            "\r\n\t\t\t\t\t\t  w.delegateenabled, " +
            "\r\n\t\t\t\t\t\t  w.enabledforassignation, " +
            "\r\n\t\t\t\t\t\t  us.idorg, " +
            "\r\n\t\t\t\t\t\t  e.orgname, " +
            "\r\n\t\t\t\t\t\t  e.guidorganization " +
            "\r\n\t\t\t\tORDER BY  w.domain, " +
            "\r\n\t\t\t\t\t\t  w.username";

        /// <summary>
        /// Unlike the organization query, bastakeholderuser and entity are joined with inner JOINs.
        /// Users with no stakeholder link are therefore left out entirely, and a user linked to
        /// several stakeholders appears once per stakeholder. The boss, delegate, area and authlog
        /// joins behave as in the organization query.
        /// </summary>
        public const string SELECT_STAKEHOLDERS =
            "\r\n\t\t\t\tSELECT W.guiduser, " +
            "\r\n\t\t\t\t\t   W.iduser, " +
            "\r\n\t\t\t\t\t   W.domain, " +
            "\r\n\t\t\t\t\t   W.username, " +
            "\r\n\t\t\t\t\t   W.enabled, " +
            "\r\n\t\t\t\t\t   area.areadescription, " +
            "\r\n\t\t\t\t\t   USERBOSS.domain          domainBoss, " +
            "\r\n\t\t\t\t\t   USERBOSS.username        userNameBoss, " +
            "\r\n\t\t\t\t\t   USERDELEGATED.domain     domainDelegated, " +
            "\r\n\t\t\t\t\t   USERDELEGATED.username   userNameDelegated, " +
            "\r\n\t\t\t\t\t   W.delegateenabled, " +
            "\r\n\t\t\t\t\t   W.enabledforassignation, " +
            "\r\n\t\t\t\t\t   Max(authlog.alentrydate) LastLogin, " +
            "\r\n\t\t\t\t\t   US.idstakeholder, " +
            "\r\n\t\t\t\t\t   E.entdisplayname, " +
            "\r\n\t\t\t\t\t   E.guident " +
            "\r\n\t\t\t\tFROM   wfuser W " +
            "\r\n\t\t\t\t\t   JOIN bastakeholderuser US " +
            "\r\n\t\t\t\t\t\t ON US.iduser = W.iduser " +
            "\r\n\t\t\t\t\t   JOIN entity E " +
            "\r\n\t\t\t\t\t\t ON E.ident = US.ident " +
            "\r\n\t\t\t\t\t   LEFT JOIN area " +
            "\r\n\t\t\t\t\t\t\t  ON W.idarea = area.idarea " +
            "\r\n\t\t\t\t\t   LEFT JOIN wfuser USERBOSS " +
            "\r\n\t\t\t\t\t\t\t  ON USERBOSS.iduser = W.idbossuser " +
            "\r\n\t\t\t\t\t   LEFT JOIN wfuser USERDELEGATED " +
            "\r\n\t\t\t\t\t\t\t  ON USERDELEGATED.iduser = W.iddelegate " +
            "\r\n\t\t\t\t\t   LEFT JOIN authlog " +
            "\r\n\t\t\t\t\t\t\t  ON authlog.iduser = W.iduser " +
            "\r\n\t\t\t\t\t\t\t\t AND authlog.idautheventtype = @authEventType " +
            "\r\n\t\t\t\tWHERE  W.enabled = @enabled " +
            "\r\n\t\t\t\t\t   AND W.guiduser != @guidAnomizatedUser " +
            "\r\n\t\t\t\tGROUP  BY W.guiduser, " +
            "\r\n\t\t\t\t\t\t  W.iduser, " +
            "\r\n\t\t\t\t\t\t  W.domain, " +
            "\r\n\t\t\t\t\t\t  W.username, " +
            "\r\n\t\t\t\t\t\t  W.enabled, " +
            "\r\n\t\t\t\t\t\t  area.areadescription, " +
            "\r\n\t\t\t\t\t\t  USERBOSS.domain, " +
            "\r\n\t\t\t\t\t\t  USERBOSS.username, " +
            "\r\n\t\t\t\t\t\t  USERDELEGATED.domain, " +
            "\r\n\t\t\t\t\t\t  USERDELEGATED.username, " +
            "\r\n\t\t\t\t\t\t  W.delegateenabled, " +
            "\r\n\t\t\t\t\t\t  W.enabledforassignation, " +
            "\r\n\t\t\t\t\t\t  US.idstakeholder, " +
            "\r\n\t\t\t\t\t\t  E.entdisplayname, " +
            "\r\n\t\t\t\t\t\t  E.guident " +
            "\r\n\t\t\t\tORDER  BY W.domain, " +
            "\r\n\t\t\t\t\t\t  W.username ";

        /// <summary>
        /// The userrole and role tables are inner-joined, so only users holding at least one role
        /// are returned, one row per role held. The aliases are declared in upper case (W, UR, R,
        /// USERBOSS) but referenced in lower case. This relies on the database resolving
        /// identifiers without regard to case.
        /// </summary>
        public const string SELECT_ROLES =
            "\r\n\t\t\t\tSELECT    w.guiduser, " +
            "\r\n\t\t\t\t\t\t  w.iduser, " +
            "\r\n\t\t\t\t\t\t  w.domain, " +
            "\r\n\t\t\t\t\t\t  w.username, " +
            "\r\n\t\t\t\t\t\t  w.enabled," +
            "\r\n\t\t\t\t\t\t  area.areadescription," +
            "\r\n\t\t\t\t\t\t  userboss.domain        domainboss, " +
            "\r\n\t\t\t\t\t\t  userboss.username      usernameboss, " +
            "\r\n\t\t\t\t\t\t  userdelegated.domain   domaindelegated, " +
            "\r\n\t\t\t\t\t\t  userdelegated.username usernamedelegated, " +
            "\r\n\t\t\t\t\t\t  w.delegateenabled, " +
            "\r\n\t\t\t\t\t\t  w.enabledforassignation, " +
            "\r\n\t\t\t\t\t\t  Max(authlog.alentrydate) lastlogin, " +
            "\r\n\t\t\t\t\t\t  r.roledisplayname, " +
            "\r\n\t\t\t\t\t\t  r.guidrole" +
            "\r\n\t\t\t\tFROM      wfuser W " +
            "\r\n\t\t\t\tJOIN      userrole UR " +
            "\r\n\t\t\t\tON        ur.iduser = w.iduser " +
            "\r\n\t\t\t\tJOIN      role R " +
            "\r\n\t\t\t\tON        r.idrole = ur.idrole " +
            "\r\n\t\t\t\tLEFT JOIN area " +
            "\r\n\t\t\t\tON        w.idarea = area.idarea " +
            "\r\n\t\t\t\tLEFT JOIN wfuser USERBOSS " +
            "\r\n\t\t\t\tON        userboss.iduser = w.idbossuser " +
            "\r\n\t\t\t\tLEFT JOIN wfuser USERDELEGATED " +
            "\r\n\t\t\t\tON        userdelegated.iduser = w.iddelegate " +
            "\r\n\t\t\t\tLEFT JOIN authlog " +
            "\r\n\t\t\t\tON        authlog.iduser = w.iduser " +
            "\r\n\t\t\t\tAND       authlog.idautheventtype = @authEventType " +
            "\r\n\t\t\t\tWHERE     w.enabled = @enabled " +
            "\r\n\t\t\t\tAND       w.guiduser != @guidAnomizatedUser " +
            "\r\n\t\t\t\tGROUP BY  w.guiduser, " +
            "\r\n\t\t\t\t\t\t  w.iduser, " +
            "\r\n\t\t\t\t\t\t  w.domain, " +
            "\r\n\t\t\t\t\t\t  w.username, " +
            "\r\n\t\t\t\t\t\t  w.enabled, " +
            "\r\n\t\t\t\t\t\t  area.areadescription, " +
            "\r\n\t\t\t\t\t\t  userboss.domain, " +
            "\r\n\t\t\t\t\t\t  userboss.username, " +
            "\r\n\t\t\t\t\t\t  userdelegated.domain, " +
            "\r\n\t\t\t\t\t\t  userdelegated.username, " +
            "\r\n\t\t\t\t\t\t  w.delegateenabled, " +
            "\r\n\t\t\t\t\t\t  w.enabledforassignation, " +
            "\r\n\t\t\t\t\t\t  r.roledisplayname, " +
            "\r\n\t\t\t\t\t\t  r.guidrole " +
            "\r\n\t\t\t\tORDER BY  w.domain, " +
            "\r\n\t\t\t\t\t\t  w.username";
    }
}
