namespace PrireNor.BusinessEntities.Processes.Performers
{
	/// <summary>
	/// Represents how the assignation is made when the activity has more than 
	/// one role associated
	/// EveryoneTakenByUser : This creates one workitem for every user in every role,
	///						  the users decide who takes the workitem
	/// Secuential : Goes through the users in the roles one by one untill one takes the bizuit
	/// Load : Assigns the workitem to the user that has the least load of work asigned to him
	/// Manual : The bizuit is only assigned to one user and he must manually assign it
	/// FirstTaker : Is the first available user that takes the workitem
	/// </summary>
    public enum AssignationMethod
    {
        /// <summary>
        /// Numbered from 1, so zero matches no assignation method. Each value is one strategy; the
        /// values are not flags to combine.
        /// </summary>
        EveryoneTakenByUser = 1,
        Secuential = 2,
        Load = 3,
        Manual = 4,
        FirstTaker = 5
    } // eof AssignationMethod
} // eof 
