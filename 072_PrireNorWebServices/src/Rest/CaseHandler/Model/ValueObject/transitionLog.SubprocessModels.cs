/*
 * Defines the JSON shapes for a case's process path. A process points to its current case, its
 * parent case and a list of work items. Each work item lists its assignees and may carry a
 * subprocess with its own case items. Property names are lower camel case, so Newtonsoft.Json
 * writes them unchanged under default settings. The two assignee shapes differ only in idUser,
 * which is an int in one and a Guid in the other. Each explicit cast copies the shared text
 * fields, and each Parse runs the cast and then fills idUser through a caller-supplied mapping
 * function.
 */
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class process
    {
        public int idProcess { get; set; }
        public int idWorkFlow { get; set; }
        public string subProcessType { get; set; }
        public string nameProcess { get; set; }
        public string radicationNumber { get; set; }
        public currentCase currentCase { get; set; }
        public parentCase parentCase { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null, and serializes as null, until it is set.
        /// </summary>
        public List<workItem> pathWorkItems { get; set; }

    }

    public class parentCase
    {
        public int idCase { get; set; }
        public int idProcess { get; set; }
        public string radicationNumber { get; set; }
        public string nameProcess { get; set; }
        public string task { get; set; }


    }

    public class currentCase
    {
        public int idCase { get; set; }
        public string radicationNumber { get; set; }
        public string creatorUserNameCase { get; set; }
        public string creatorUserFullNameCase { get; set; }
        /// <summary>
        /// The dates in these models are strings, so their format is fixed by whoever fills them,
        /// not by the serializer.
        /// </summary>
        public string creationDateCase { get; set; }


    }
    public class workItem
    {
        public long idWorkitem { get; set; }
        public int idTask { get; set; }
        public int idTaskType { get; set; }
        public string nameTask { get; set; }
        public string guidTask { get; set; }
        public int wiClosed { get; set; }
        /// <summary>
        /// The attribute drops the wiState key from the JSON when it is null. Other null members,
        /// such as subProcess, are still written as null under default settings.
        /// </summary>
        [JsonProperty("wiState", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<int> wiState { get; set; }
        public string wiEntryDate { get; set; }
        public string wiEstimatedSolutionDate { get; set; }
        public List<usersAssignees> usersAssignees { get; set; }
        public subProcess subProcess { get; set; }
        /// <summary>
        /// Starts with an empty assignee list, so callers can Add to it without a null check and it
        /// serializes as an empty array rather than null.
        /// </summary>
        public workItem()
        {
            usersAssignees = new List<usersAssignees>();
        }

    }


    public class subProcess
    {
        public string taskName { get; set; }
        public string taskType { get; set; }

        public List<items> items { get; set; }

    }

    public class items
    {
        public int idWorkflow { get; set; }
        public int idCase { get; set; }
        public long? idParentWorkItem { get; set; }
        public string radicationNumber { get; set; }

    }
    public class usersAssignees
    {
        public int idUser { get; set; }
        public string userName { get; set; }
        public string userDomain { get; set; }

        public string fullName { get; set; }
        public string posDisplayName { get; set; }
        public string areaDisplayName { get; set; }
        public string locDisplayName { get; set; }


        /// <summary>
        /// Performs an explicit conversion from <see cref="usersAssigneesGuid"/> to <see cref="usersAssignees"/>.
        /// </summary>
        /// <param name="discusion">The discusion.</param>
        public static explicit operator usersAssignees(usersAssigneesGuid discusion)
        {
            // idUser is not copied because its type differs between the two shapes, so the result
            // keeps the int default of 0 until Parse or a caller sets it. A null source throws a
            // NullReferenceException when userName is read.
            return new usersAssignees
            {
                userName = discusion.userName,
                userDomain = discusion.userDomain,
                fullName = discusion.fullName,
                posDisplayName = discusion.posDisplayName,
                areaDisplayName = discusion.areaDisplayName,
                locDisplayName = discusion.locDisplayName
            };
        }

        /// <summary>
        /// Parses the specified discussion.
        /// </summary>
        /// <param name="discussion">The discussion.</param>
        /// <param name="TransformGuidToId">The transform unique identifier to identifier.</param>
        /// <returns>usersAssignees.</returns>
        public static usersAssignees Parse(usersAssigneesGuid discussion, Func<Guid, int> TransformGuidToId)
        {
            // Example: with a mapping that turns the source Guid into 42, the result carries the
            // copied names and idUser 42. Any exception thrown by the mapping propagates to the
            // caller.
            var val = (usersAssignees)discussion;
            val.idUser = TransformGuidToId(discussion.idUser);
            return val;
        }

    }
    public class usersAssigneesGuid
    {
        public Guid idUser { get; set; }
        public string userName { get; set; }
        public string userDomain { get; set; }

        public string fullName { get; set; }
        public string posDisplayName { get; set; }
        public string areaDisplayName { get; set; }
        public string locDisplayName { get; set; }


        /// <summary>
        /// Performs an explicit conversion from <see cref="usersAssignees"/> to <see cref="usersAssigneesGuid"/>.
        /// </summary>
        /// <param name="discusion">The discusion.</param>
        public static explicit operator usersAssigneesGuid(usersAssignees discusion)
        {
            // idUser is left as Guid.Empty here because the int source cannot be copied across,
            // and Parse fills it in afterwards.
            return new usersAssigneesGuid
            {
                userName = discusion.userName,
                userDomain = discusion.userDomain,
                fullName = discusion.fullName,
                posDisplayName = discusion.posDisplayName,
                areaDisplayName = discusion.areaDisplayName,
                locDisplayName = discusion.locDisplayName
            };
        }

        /// <summary>
        /// Parses the specified discussion.
        /// </summary>
        /// <param name="discussion">The discussion.</param>
        /// <param name="TransformIdToGuid">The transform unique identifier to GUID.</param>
        /// <returns>usersAssigneesGuid.</returns>
        public static usersAssigneesGuid Parse(usersAssignees discussion, Func<int, Guid> TransformIdToGuid)
        {
            // The cast runs first, so the name fields are already copied before the mapping
            // replaces the empty Guid in idUser.
            var val = (usersAssigneesGuid)discussion;
            val.idUser = TransformIdToGuid(discussion.idUser);
            return val;
        }

    }
}
