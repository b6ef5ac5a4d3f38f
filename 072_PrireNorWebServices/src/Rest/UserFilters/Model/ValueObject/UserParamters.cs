/*
 * Carries the search criteria for a user search: name, full name, domain and lists of areas,
 * locations, roles, skills and positions, plus the id of the requesting user. GetSearchUsers in
 * the facade passes these fields to the user manager and uses IdUser to leave that user out of the
 * results.
 */
using System.Collections;

namespace PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject
{
  public class UserParamters
  {

    #region Class Fields

    /// <summary>
    /// Neither constructor sets this, so it stays 0 unless assigned afterwards, and then only a
    /// user with Id 0 would be excluded from search results.
    /// </summary>
    private int idUser;
    private string userName;
    private string fullName;
    private string domain;
    /// <summary>
    /// The five ArrayLists start as null and hold only what a caller assigns; they are untyped, so
    /// their element types are not checked here.
    /// </summary>
    private ArrayList _areas;
    private ArrayList _locations;
    private ArrayList _roles;
    private ArrayList _skills;
    private ArrayList _positions;

    #endregion

    #region Public Properties

    public ArrayList Areas
    {
      get { return _areas; }
      set { _areas = value; }
    }

    public ArrayList Locations
    {
      get { return _locations; }
      set { _locations = value; }
    }

    public ArrayList Roles
    {
      get { return _roles; }
      set { _roles = value; }
    }

    public ArrayList Skills
    {
      get { return _skills; }
      set { _skills = value; }
    }

    public ArrayList Positions
    {
      get { return _positions; }
      set { _positions = value; }
    }

    public string UserName
    {
      get { return userName; }
      set { userName = value; }
    }

    public string FullName
    {
      get { return fullName; }
      set { fullName = value; }
    }

    public string Domain
    {
      get { return domain; }
      set { domain = value; }
    }

    public int IdUser
    {
      get
      {
        return idUser;
      }
      set
      {
        idUser = value;
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves every field at its default: null strings and lists, and 0 for IdUser.
    /// </summary>
    public UserParamters()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserParamters"/> class.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="fullName">The full name.</param>
    /// <param name="domain">The domain.</param>
    /// <param name="areas">The areas.</param>
    /// <param name="locations">The locations.</param>
    /// <param name="roles">The roles.</param>
    /// <param name="skills">The skills.</param>
    /// <param name="positions">The positions.</param>
    public UserParamters(string userName, string fullName, string domain, ArrayList areas, ArrayList locations, ArrayList roles, ArrayList skills, ArrayList positions)
    {
      // Stores the arguments as given, including nulls, through the properties; the lists are kept
      // by reference, not copied.
      UserName = userName;
      FullName = fullName;
      Domain = domain;
      Areas = areas;
      Locations = locations;
      Roles = roles;
      Skills = skills;
      Positions = positions;

    }

    #endregion
  }
}
