/*
 * Converts the DataSet from the personal information data layer into report models. ProcessReport
 * looks up fixed table names and gives each table to a mapper, which fills one part of a new
 * PersonalInformationData; ProcessReportEntityLog does the same for the entity logs alone. Columns
 * are read by name and rendered with ToString, and date columns are parsed again with
 * DateTime.Parse. A missing column, a null cell in a date column or an unparseable date therefore
 * makes the whole call throw.
 */
using PrireNor.Organization.PersonalInformation.Model;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Organization.PersonalInformation
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class PersonalInformationUtil : IPersonalInformationUtil
    {
        public PersonalInformationData ProcessReport(DataSet data)
        {
            // A table that is absent from the DataSet comes back null, and the mappers treat null
            // like an empty table.
            DataTable userData = data.Tables["USER"];
            DataTable userPropertiesData = data.Tables["USER_PROPERTIES"];
            DataTable authenticationLogData = data.Tables["AUTHLOG"];
            DataTable samlSessionLogData = data.Tables["SAMLLOG"];
            DataTable oauth2LogData = data.Tables["OAUTHLOG"];
            DataTable entityLogData = data.Tables["ENTITYLOG"];
            DataTable assignationLogData = data.Tables["ASSIGNATIONLOG"];

            PersonalInformationData personalData = new PersonalInformationData();

            // Stamped with the server's local time at the moment mapping runs.
            personalData.reportCreationDate = DateTime.Now;

            // Each mapper writes its own members, so the order of these calls does not change the
            // result.
            MappingWFUSer(userData, personalData);
            MappingUserProperties(userPropertiesData, personalData);
            MappingAuthenticationLog(authenticationLogData, personalData);
            MappingSamlSessionLog(samlSessionLogData, personalData);
            MappingOauth2Log(oauth2LogData, personalData);
            MappingEntityLog(entityLogData, personalData);

            return personalData;
        }

        private void MappingEntityLog(DataTable entityLogData, PersonalInformationData personalData)
        {
            // Starts with an empty list so the report always has this key, even when the table is
            // null or empty.
            personalData.entityLogs = new List<EntityLog>();

            if (entityLogData != null && entityLogData.Rows.Count > 0)
            {
                foreach (DataRow entityLog in entityLogData.Rows)
                {
                    personalData.entityLogs.Add(new EntityLog(
                        entityLog["entityName"].ToString(),
                        entityLog["attribName"].ToString(),
                        entityLog["value"].ToString(),
                        DateTime.Parse(entityLog["date"].ToString())
                        ));
                }
            }
        }

        private void MappingOauth2Log(DataTable oauth2LogData, PersonalInformationData personalData)
        {
            personalData.oauth2Logs = new List<Oauth2Log>();

            if (oauth2LogData != null && oauth2LogData.Rows.Count > 0)
            {
                foreach (DataRow oauthLog in oauth2LogData.Rows)
                {
                    personalData.oauth2Logs.Add(new Oauth2Log(
                        DateTime.Parse(oauthLog["creationTimeUTC"].ToString())));
                }
            }

        }

        /// <summary>
        /// Follows the same pattern: an empty list when there are no rows, otherwise one entry per
        /// row with its date parsed.
        /// </summary>
        private void MappingSamlSessionLog(DataTable samlSessionLogData, PersonalInformationData personalData)
        {
            personalData.samlSessionLogs = new List<SamlSessionLog>();

            if (samlSessionLogData != null && samlSessionLogData.Rows.Count > 0)
            {
                foreach (DataRow samlLog in samlSessionLogData.Rows)
                {
                    personalData.samlSessionLogs.Add(new SamlSessionLog(DateTime.Parse(samlLog["date"].ToString())));
                }
            }

        }

        private void MappingAuthenticationLog(DataTable authenticationLogData, PersonalInformationData personalData)
        {
            personalData.authenticationLogs = new List<AuthenticationLog>();

            if (authenticationLogData != null && authenticationLogData.Rows.Count > 0)
            {
                foreach (DataRow assignationLog in authenticationLogData.Rows)
                {
                    personalData.authenticationLogs.Add(new AuthenticationLog(
                        assignationLog["ipAddress"].ToString(),
                        DateTime.Parse(assignationLog["date"].ToString()),
                        assignationLog["type"].ToString()
                        ));
                }
            }

        }

        /// <summary>
        /// Each row adds one columnName and value pair. Two rows with the same columnName make
        /// Dictionary.Add throw ArgumentException, which aborts the report.
        /// </summary>
        private void MappingUserProperties(DataTable wfUserData, PersonalInformationData personalData)
        {
            personalData.userProperties = new Dictionary<string, string>();

            if (wfUserData != null && wfUserData.Rows.Count > 0)
            {
                foreach (DataRow user in wfUserData.Rows)
                {
                    personalData.userProperties.Add(
                        user["columnName"].ToString(),
                        user["value"].ToString()
                    );
                }
            }
        }

        /// <summary>
        /// There is no list here: each row overwrites the contact fields, so with several rows the
        /// last one wins, and with none the fields stay null.
        /// </summary>
        private void MappingWFUSer(DataTable wfUserData, PersonalInformationData personalData)
        {
            if (wfUserData != null && wfUserData.Rows.Count > 0)
            {
                foreach (DataRow user in wfUserData.Rows)
                {
                    personalData.fullName = user["fullName"].ToString();
                    personalData.userName = user["userName"].ToString();
                    personalData.contactEmail = user["contactEmail"].ToString();
                    personalData.contactMessenger = user["contactMessenger"].ToString();
                    personalData.contactCell = user["contactCell"].ToString();
                }
            }
        }

        /// <summary>
        /// The ENTITYLOG table must be present, because it is read without a null check; an empty
        /// table gives an empty list. Dates are parsed as in the full report, so a null cell, which
        /// renders as an empty string, throws FormatException.
        /// </summary>
        public EntityReportData ProcessReportEntityLog(DataSet data)
        {
            var entityReportData = new EntityReportData();
            entityReportData.EntityLogs = new List<EntityLog>();
            foreach (DataRow entityLog in data.Tables["ENTITYLOG"].Rows)
            {
                entityReportData.EntityLogs.Add(new EntityLog(
                    entityLog["entityName"].ToString(),
                    entityLog["attribName"].ToString(),
                    entityLog["value"].ToString(),
                    DateTime.Parse(entityLog["date"].ToString())
                    ));
            }

            return entityReportData;
        }
    }
}
