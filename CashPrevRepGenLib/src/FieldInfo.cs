/*
 * Describes one report field as a CSLA child object. FieldName, Alias, Position and SortDirection
 * are registered properties that the framework tracks, while column width, text alignment and
 * IsSelected are ordinary members outside that tracking. Instances come from NewFieldInfo, which
 * goes through the data portal so that Child_Create runs the validation rules. After
 * deserialization the object is marked clean, and the MarkMe methods let outside code trigger
 * CSLA's protected state changes.
 */
using System;
using Csla;
using Csla.Serialization;

namespace CashPrevRepGenLib
{
  [Serializable]
  public class FieldInfo : BusinessBase<FieldInfo>
  {
    private FieldInfo()
    {

    }

    /// <summary>
    /// Calls DataPortal.CreateChild instead of the private constructor, so the object starts in
    /// CSLA's new-child state.
    /// </summary>
    public static FieldInfo NewFieldInfo()
    {
      return Csla.DataPortal.CreateChild<FieldInfo>("");
    }

    protected void Child_Create(object[] args)
    {
      ValidationRules.CheckRules();
    }

    #region Properties

    public static readonly PropertyInfo<string> AliasProperty = RegisterProperty<string>(new PropertyInfo<string>("Alias", "Apelido"));
    public int LarguraColuna { get; set; }
    public string TextAlignment { get;  set; }
    /// <summary>
    /// Backed by a plain field and raised by hand instead of through SetProperty, so toggling it
    /// notifies bindings without going through the registered property machinery.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        return m_IsSelected;
      }

      set
      {
        if (m_IsSelected != value)
        {
          m_IsSelected = value;
          OnPropertyChanged("IsSelected");
        }
      }
    }
    private bool m_IsSelected;

    public string Alias
    {
      get { return GetProperty(AliasProperty); }
      set { SetProperty(AliasProperty, value); }
    }

    public static readonly PropertyInfo<string> FieldNameProperty = RegisterProperty<string>(new PropertyInfo<string>("FieldName", "Campo"));
    public string FieldName
    {
      get { return GetProperty(FieldNameProperty); }
      set { SetProperty(FieldNameProperty, value); }
    }

    public static readonly PropertyInfo<int> PositionProperty = RegisterProperty<int>(new PropertyInfo<int>("Position", "Posição"));
    public int Position
    {
      get { return GetProperty(PositionProperty); }
      set { SetProperty(PositionProperty, value); }
    }

    /// <summary>
    /// Defaults to Ascending through the value passed to PropertyInfo.
    /// </summary>
    public static readonly PropertyInfo<SortDirections> SortDirectionProperty =
      RegisterProperty<SortDirections>(new PropertyInfo<SortDirections>("SortDirection", "Ordem de classificação", SortDirections.Ascending));
    public SortDirections SortDirection
    {
      get { return GetProperty(SortDirectionProperty); }
      set { SetProperty(SortDirectionProperty, value); }
    }

    #endregion


    #region Overrides

    public override object GetIdValue()

    {

      return FieldName;

    }

    protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
      base.OnDeserialized(context);
      MarkClean();
    }

    #endregion

    #region Public methods

    public void MarkMeNew()
    {
      this.MarkNew();
    }

    public void MarkMeOld()
    {
      this.MarkOld();
    }

    public void MarkMeClean()
    {
      this.MarkClean();
    }

    #endregion

  }
}
