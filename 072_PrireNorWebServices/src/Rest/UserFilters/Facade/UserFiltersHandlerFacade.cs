/*
 * Builds the filter option lists and user search results that the user-filters REST layer returns.
 * Roles, skills, positions, locations, areas and users come from the injected IUserManager, and
 * process definitions come from the workflow manager. Each private process helper maps one
 * ArrayList of organization objects into a single UserFiltersInfo tagged with a Property label,
 * then appends it to the list the caller passes in, so the order of helper calls fixes the order
 * of entries in the result. Helper pairs such as processRoles and processUserRoles differ only in
 * that label. GetSearchUsers converts CUser records into UserInfo objects and leaves out the
 * requesting user.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject;
using PrireNor.WFES;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.Organization;
using Prirenor.Interfaces.UserDelegate;

namespace PrireNor.Web.Services.Rest.UserFilters.Facade
{
  /// <summary>
  /// Registered as one shared instance, so all callers use the same object; its only state is the
  /// readonly user manager set in the constructor, and every method builds fresh lists per call.
  /// </summary>
  [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
  public class UserFiltersHandlerFacade : IUserFiltersHandlerFacade
  {
    /// <summary>
    /// Source of every organization lookup here except process definitions, which come from
    /// CWorkflowManager.
    /// </summary>
    private readonly IUserManager _userManager;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserFiltersHandlerFacade" /> class.
    /// </summary>
    /// <param name="userManager">The user manager.</param>
    public UserFiltersHandlerFacade(IUserManager userManager)
    {
      _userManager = userManager;
    }

    /// <summary>
    /// Gets the preferences filters.
    /// </summary>
    /// <param name="idUser">The id user.</param>
    /// <returns></returns>
    public List<UserFiltersInfo> GetPreferencesUserFilters(int idUser)
    {
      // When the lookups return, the result has exactly three entries in the order UserRoles,
      // UserSkill, UserPositions; a user with no skills still gets a UserSkill entry, with an
      // empty element list.
      var UserFilters = new List<UserFiltersInfo>();
      // These overloads take the user id and return only that user's assignments, unlike the
      // parameterless overloads in GetAllUserFilters.
      var userRoles = _userManager.getRoles(idUser);
      var userSkills = _userManager.getSkills(idUser);
      var userPositions = _userManager.getPositions(idUser);

      processUserRoles(userRoles, UserFilters);

      processUserSkilles(userSkills, UserFilters);

      processUserPositions(userPositions, UserFilters);

      return UserFilters;
    }

    /// <summary>
    /// Gets all user filters.
    /// </summary>
    /// <param name="idUser">The id user.</param>
    /// <returns></returns>
    public List<UserFiltersInfo> GetAllUserFilters(int idUser)
    {
      // The result has five entries in the order AllRoles, AllSkills, AllPositions, AllLocations,
      // AllAreas, each listing every item the parameterless lookups return.
      var UserFilters = new List<UserFiltersInfo>();

      var roles = _userManager.getRoles();
      var skills = _userManager.getSkills();
      var positions = _userManager.getPositions();
      var locations = _userManager.getLocations();
      var areas = _userManager.getAreas();

      processRoles(roles, UserFilters);

      processSkills(skills, UserFilters);

      processPositions(positions, UserFilters);

      processLocations(locations, UserFilters);

      processAreas(areas, UserFilters);

      return UserFilters;
    }

    /// <summary>
    /// Gets the user filters.
    /// </summary>
    /// <param name="idUser">The user identifier.</param>
    /// <returns></returns>
    public List<UserFiltersInfo> GetUserFilters(int idUser)
    {
      CUser _user = _userManager.getUser(idUser);
      // Yields two entries, Location then Area, each holding the user's single value or nothing.
      return processUser(_user);
    }

    /// <summary>
    /// Gets the user filters.
    /// </summary>
    /// <param name="idUser">The id user.</param>
    /// <returns></returns>
    public UserFiltersInfo GetUserProcessFilters(int idUser)
    {
      // Produces one UserFiltersInfo rather than a list, with one element per process definition
      // in the order the workflow manager returns them.
      List<ElementFilter> _processelements = new List<ElementFilter>();
      // The definition list is requested with the EStatus.Active status argument.
      var processes = CWorkflowManager.WfManager.getAllProcessDefinitionList(null, EStatus.Active);
      UserFiltersInfo _userFilter = new UserFiltersInfo();
      foreach (CProcessDefinition item in processes)
      {
        ElementFilter _process = new ElementFilter();
        // Convert.ToInt32 throws if the class id cannot be converted or does not fit in an Int32,
        // and that ends the whole call.
        _process.Id = System.Convert.ToInt32(item.ProcDefClassId);
        _process.DisplayName = System.Convert.ToString(item.DisplayName);
        _processelements.Add(_process);
      }

      _userFilter.GetElements = _processelements;
      // The label is lowercase, unlike the other Property labels in this class.
      _userFilter.Property = "process";
      return _userFilter;
    }

    /// <summary>
    /// Gets the requested Users.
    /// </summary>
    /// <param name="filters">Filters to get from user</param>
    /// <param name="pagInfo">Pagination Object</param>
    /// <returns>List of Users</returns>
    public List<UserInfo> GetSearchUsers(UserParamters filters, PaginationInfo pagInfo)
    {
      // The filter ArrayLists are forwarded as they are; on a UserParamters built with the default
      // constructor they are still null unless set.
      ArrayList users = _userManager.GetUsers(
        filters.Domain, filters.UserName, filters.FullName,
        filters.Areas, filters.Locations, filters.Roles, filters.Skills, filters.Positions, -1);
      // The user whose id equals filters.IdUser is left out of the result.
      return FromCUserToUserInfo(users, filters.IdUser);
    }

    /// <summary>
    /// Changes the CUser structure to UserInfo
    /// </summary>
    /// <param name="users">List of users in CUser structure</param>
    /// <param name="idUserToRemove">The id user to remove.</param>
    /// <returns>List of users in UserInfo structure</returns>
    private List<UserInfo> FromCUserToUserInfo(ArrayList users, int idUserToRemove)
    {
      // Example: users with Ids 3, 7 and 9 and idUserToRemove 7 give two UserInfo objects, for 3
      // and 9, in that order.
      List<UserInfo> usersToReturn = new List<UserInfo>();
      // The foreach casts each ArrayList item to CUser and throws InvalidCastException on any
      // other type.
      foreach (CUser user in users)
      {
        if (idUserToRemove != user.Id)
        {
          // Null area, name, full name, domain and email become empty strings, so these fields are
          // never null in the output; the enabled flags are copied directly.
          var userToAdd = new UserInfo
          {
            Area = user.Area == null ? "" : user.Area.Name,
            UserName = user.UserName == null ? "" : user.UserName,
            UserFullName = user.FullName == null ? "" : user.FullName,
            Domain = user.Domain == null ? "" : user.Domain,
            IdUser = user.Id,
            SEmail = user.Email == null ? "" : user.Email,
            BEnabled = user.Enabled,
            BEnabledForAssignation = user.EnabledForAssignation
          };

          usersToReturn.Add(userToAdd);
        }
      }

      return usersToReturn;
    }

    /// <summary>
    /// Processes the user.
    /// </summary>
    /// <param name="_user">The _user.</param>
    /// <returns></returns>
    private List<UserFiltersInfo> processUser(CUser _user)
    {
      // Example: a user with a location but no area gives [Location: one element with the
      // location's Id and Name, Area: no elements].
      List<UserFiltersInfo> UserFilters = new List<UserFiltersInfo>();
      List<ElementFilter> _locations = new List<ElementFilter>();
      UserFiltersInfo _userFilter = new UserFiltersInfo();
      CUser _clocation = _user;
      ElementFilter _location = new ElementFilter();
      // With no location the Location entry is still added, with an empty element list.
      if (_clocation.Location != null)
      {
        _location.Id = _clocation.Location.Id;
        _location.DisplayName = _clocation.Location.Name;
        _locations.Add(_location);
      }


      _userFilter.GetElements = _locations;
      _userFilter.Property = "Location";
      UserFilters.Add(_userFilter);

      var _areas = new List<ElementFilter>();
      var _area = new ElementFilter();
      var _carea = _user;
      if (_carea.Area != null)
      {
        _area.Id = _carea.Area.Id;
        _area.DisplayName = _carea.Area.Name;
        _areas.Add(_area);
      }
      // A new instance is needed here; reusing the first one would put the same object in the list
      // twice, and the Area values would overwrite the Location entry.
      _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _areas;
      _userFilter.Property = "Area";
      UserFilters.Add(_userFilter);

      return UserFilters;
    }

    /// <summary>
    /// Processes the areas.
    /// </summary>
    /// <param name="areas">The areas.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processAreas(ArrayList areas, List<UserFiltersInfo> userFilters)
    {
      var _areas = new List<ElementFilter>();
      // As in every helper below, the foreach casts each item and throws InvalidCastException if
      // an item is of another type.
      foreach (CArea area in areas)
      {
        ElementFilter _area = new ElementFilter();
        _area.Id = area.Id;
        _area.DisplayName = area.Name;
        _areas.Add(_area);
      }
      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _areas;
      _userFilter.Property = "AllAreas";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the locations.
    /// </summary>
    /// <param name="locations">The locations.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processLocations(ArrayList locations, List<UserFiltersInfo> userFilters)
    {
      var _locations = new List<ElementFilter>();
      foreach (CLocation location in locations)
      {
        ElementFilter _location = new ElementFilter();
        _location.Id = location.Id;
        _location.DisplayName = location.Name;
        _locations.Add(_location);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _locations;
      _userFilter.Property = "AllLocations";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the user positions.
    /// </summary>
    /// <param name="userPositions">The user positions.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processUserPositions(ArrayList userPositions, List<UserFiltersInfo> userFilters)
    {
      var _positions = new List<ElementFilter>();
      foreach (CPosition position in userPositions)
      {
        ElementFilter _position = new ElementFilter();
        _position.Id = position.Id;
        _position.DisplayName = position.DisplayName;
        _positions.Add(_position);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _positions;
      _userFilter.Property = "UserPositions";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the positions.
    /// </summary>
    /// <param name="positions">The positions.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processPositions(ArrayList positions, List<UserFiltersInfo> userFilters)
    {
      var _positions = new List<ElementFilter>();
      foreach (CPosition position in positions)
      {
        ElementFilter _position = new ElementFilter();
        _position.Id = position.Id;
        _position.DisplayName = position.DisplayName;
        _positions.Add(_position);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _positions;
      _userFilter.Property = "AllPositions";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the user skilles.
    /// </summary>
    /// <param name="userSkills">The user skills.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processUserSkilles(ArrayList userSkills, List<UserFiltersInfo> userFilters)
    {
      var _skills = new List<ElementFilter>();
      foreach (CSkill skill in userSkills)
      {
        ElementFilter _skill = new ElementFilter();
        _skill.Id = skill.Id;
        _skill.DisplayName = skill.DisplayName;
        _skills.Add(_skill);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _skills;
      // This label is singular, unlike UserRoles and UserPositions.
      _userFilter.Property = "UserSkill";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the skills.
    /// </summary>
    /// <param name="skills">The skills.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processSkills(ArrayList skills, List<UserFiltersInfo> userFilters)
    {
      var _skills = new List<ElementFilter>();
      foreach (CSkill skill in skills)
      {
        ElementFilter _skill = new ElementFilter();
        _skill.Id = skill.Id;
        _skill.DisplayName = skill.DisplayName;
        _skills.Add(_skill);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _skills;
      _userFilter.Property = "AllSkills";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the user roles.
    /// </summary>
    /// <param name="roles">The roles.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processUserRoles(ArrayList roles, List<UserFiltersInfo> userFilters)
    {
      var _roles = new List<ElementFilter>();
      foreach (CRole role in roles)
      {
        ElementFilter _role = new ElementFilter();
        _role.Id = role.Id;
        _role.DisplayName = role.DisplayName;
        _roles.Add(_role);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _roles;
      _userFilter.Property = "UserRoles";
      userFilters.Add(_userFilter);
    }

    /// <summary>
    /// Processes the roles.
    /// </summary>
    /// <param name="roles">The roles.</param>
    /// <param name="userFilters">The user filters.</param>
    private void processRoles(ArrayList roles, List<UserFiltersInfo> userFilters)
    {
      var _roles = new List<ElementFilter>();
      foreach (CRole role in roles)
      {
        ElementFilter _role = new ElementFilter();
        _role.Id = role.Id;
        _role.DisplayName = role.DisplayName;
        _roles.Add(_role);
      }

      var _userFilter = new UserFiltersInfo();
      _userFilter.GetElements = _roles;
      _userFilter.Property = "AllRoles";
      userFilters.Add(_userFilter);
    }
  }
}
