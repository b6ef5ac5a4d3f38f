using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserFilters.Model.ValueObject
{
  /// <summary>
  /// Value object for one user in search results; only the fields set by the handler facade are
  /// filled there, and the list and nullable members stay null.
  /// </summary>
  public class UserInfo
  {
    #region Class Fields

    /// <summary>
    /// Every field is a plain backing store; the properties below add no validation or defaulting.
    /// </summary>
    private int _idUser;
    private Guid _guidUser;
    private string _user;
    private string _domain;
    private string _userName;
    private string _sEmail;
    private bool _bEnabled;
    private bool _bEnabledForAssignation;
    private string _area;
    private string _positionName;
    private string _positionDisplayName;
    /// <summary>
    /// These lists start null and are never created by this class, so callers must check before
    /// enumerating.
    /// </summary>
    private List<ElementVO> _roles;
    private List<ElementVO> _skills;
    private List<ElementVO> _organizations;
    private List<ElementVO> _positions;
    private List<UserPropertyVO> _userProperties;
    private string _userFullName;
    /// <summary>
    /// Nullable so that "not set" can be told apart from an explicit false.
    /// </summary>
    private bool? _notifyByEmail;
    private bool? _delegateEnabled;

    #endregion Class Fields

    #region Public Properties
    /// <summary>
    /// Gets or sets the id user.
    /// </summary>
    /// <value>The id user.</value>
    public int IdUser
    {
      get
      {
        return _idUser;
      }
      set
      {
        _idUser = value;
      }
    }

    /// <summary>
    /// Gets or sets the GUID user.
    /// </summary>
    /// <value>The GUID user.</value>
    public Guid GuidUser 
    {
      get
      {
        return _guidUser;
      }
      set
      {
        _guidUser = value;
      }
    }

    /// <summary>
    /// Gets or sets the user.
    /// </summary>
    /// <value>The user.</value>
    public string User
    {
      get
      {
        return _user;
      }
      set
      {
        _user = value;
      }
    }

    /// <summary>
    /// Gets or sets the domain.
    /// </summary>
    /// <value>The domain.</value>
    public string Domain
    {
      get
      {
        return _domain;
      }
      set
      {
        _domain = value;
      }
    }

    /// <summary>
    /// Gets or sets the name of the user.
    /// </summary>
    /// <value>The name of the user.</value>
    public string UserName
    {
      get
      {
        return _userName;
      }
      set
      {
        _userName = value;
      }
    }

    /// <summary>
    /// Gets or sets the s email.
    /// </summary>
    /// <value>The s email.</value>
    public string SEmail
    {
      get
      {
        return _sEmail;
      }
      set
      {
        _sEmail = value;
      }
    }

    /// <summary>
    /// Gets or sets the b enabled.
    /// </summary>
    /// <value>The b enabled.</value>
    public bool BEnabled
    {
      get
      {
        return _bEnabled;
      }
      set
      {
        _bEnabled = value;
      }
    }

    /// <summary>
    /// Gets or sets the b enabled for assignation.
    /// </summary>
    /// <value>The b enabled for assignation.</value>
    public bool BEnabledForAssignation
    {
      get
      {
        return _bEnabledForAssignation;
      }
      set
      {
        _bEnabledForAssignation = value;
      }
    }
    /// <summary>
    /// Gets or sets the area name.
    /// </summary>
    /// <value>The area.</value>
    public string Area
    {
      get
      {
        return _area;
      }
      set
      {
        _area = value;
      }
    }
    /// <summary>
    /// Gets or sets the name of the position.
    /// </summary>
    /// <value>The name of the position.</value>
    public string PositionName
    {
      get
      {
        return _positionName;
      }
      set
      {
        _positionName = value;
      }
    }
    /// <summary>
    /// Gets or sets the display name of the position.
    /// </summary>
    /// <value>The display name of the position.</value>
    public string PositionDisplayName
    {
      get
      {
        return _positionDisplayName;
      }
      set
      {
        _positionDisplayName = value;
      }
    }

    /// <summary>
    /// Gets or sets the roles.
    /// </summary>
    /// <value>The roles.</value>
    public List<ElementVO> Roles
    {
      get
      {
        return _roles;
      }
      set
      {
        _roles = value;
      }
    }

    /// <summary>
    /// Gets or sets the skills.
    /// </summary>
    /// <value>The skills.</value>
    public List<ElementVO> Skills
    {
      get
      {
        return _skills;
      }
      set
      {
        _skills = value;
      }
    }

    /// <summary>
    /// Gets or sets the organizations.
    /// </summary>
    /// <value>The organizations.</value>
    public List<ElementVO> Organizations
    {
      get
      {
        return _organizations;
      }
      set
      {
        _organizations = value;
      }
    }

    /// <summary>
    /// Gets or sets the positions.
    /// </summary>
    /// <value>The positions.</value>
    public List<ElementVO> Positions
    {
      get
      {
        return _positions;
      }
      set
      {
        _positions = value;
      }
    }

    /// <summary>
    /// Gets or sets the user properties.
    /// </summary>
    /// <value>The user properties.</value>
    public List<UserPropertyVO> UserProperties
    {
      get
      {
        return _userProperties;
      }
      set
      {
        _userProperties = value;
      }
    }

    /// <summary>
    /// Search results fill this with an empty string when the source full name is null, never with
    /// null.
    /// </summary>
    public string UserFullName
    {
      get
      {
        return _userFullName;
      }
      set
      {
        _userFullName = value;
      }
    }

    /// <summary>
    /// Stays null unless a caller sets it; the search mapping in the facade does not assign it.
    /// </summary>
    public bool? NotifyByEmail
    {
      get
      {
        return _notifyByEmail;
      }
      set
      {
        _notifyByEmail = value;
      }
    }

    /// <summary>
    /// Stays null unless a caller sets it; the search mapping in the facade does not assign it.
    /// </summary>
    public bool? DelegateEnabled
    {
      get
      {
        return _delegateEnabled;
      }
      set
      {
        _delegateEnabled = value;
      }
    }
    #endregion Public Properties
  }
}
