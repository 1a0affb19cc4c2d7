/*
 * Describes one grouping level of a report as a CSLA child object. It pairs a GroupName and
 * Position with a FieldInfo, a Totalize flag and per-aggregation switches. Creation,
 * deserialization and the MarkMe helpers follow the same pattern as FieldInfo: the data portal
 * runs Child_Create to check rules, deserialized copies are marked clean, and IsSelected lives
 * outside the registered properties.
 */
using System;
using Csla;
using Csla.Serialization;

namespace CashPrevRepGenLib
{
  [Serializable]
  public class GroupInfo : BusinessBase<GroupInfo>
  {
    private GroupInfo()
    {

    }

    public static GroupInfo NewGroupInfo()
    {
      return Csla.DataPortal.CreateChild<GroupInfo>("");
    }

    protected void Child_Create(object[] args)
    {
      ValidationRules.CheckRules();
    }

    #region Properties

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

    public static readonly PropertyInfo<bool[]> TypesOfAggregationProperty = RegisterProperty<bool[]>(new PropertyInfo<bool[]>("TypesOfAggregation", "Tipos de agregação"));
    public bool[] TypesOfAggregation
    {
      get{
        // Lazily supplies an eight-entry default, with only the first entry true, when the field
        // was never loaded or holds null. LoadProperty inside BypassPropertyChecks fills it
        // without calling SetProperty, so reading the property does not count as an edit.
        if (!FieldManager.FieldExists(TypesOfAggregationProperty) || ReadProperty(TypesOfAggregationProperty) == null)
        {
          using (BypassPropertyChecks)
          {
            LoadProperty(TypesOfAggregationProperty, new bool[] { true, false, false, false, false, false, false, false });
          }
        }
        // The array is returned by reference, so changing one of its elements bypasses
        // SetProperty; only assigning a whole array goes through the setter.
        return GetProperty(TypesOfAggregationProperty);
      }
      set { SetProperty(TypesOfAggregationProperty, value); }
    }

    public static readonly PropertyInfo<string> GroupNameProperty = RegisterProperty<string>(new PropertyInfo<string>("GroupName", "Conta"));
    public string GroupName
    {
      get { return GetProperty(GroupNameProperty); }
      set { SetProperty(GroupNameProperty, value); }
    }

    public static readonly PropertyInfo<int> PositionProperty = RegisterProperty<int>(new PropertyInfo<int>("Position", "Posição"));
    public int Position
    {
      get { return GetProperty(PositionProperty); }
      set { SetProperty(PositionProperty, value); }
    }

    /// <summary>
    /// Defaults to true through the value passed to PropertyInfo.
    /// </summary>
    public static readonly PropertyInfo<bool> TotalizeProperty =
      RegisterProperty<bool>(new PropertyInfo<bool>("Totalize", "Totalizar", true));
    public bool Totalize
    {
      get { return GetProperty(TotalizeProperty); }
      set { SetProperty(TotalizeProperty, value); }
    }

    public static readonly PropertyInfo<FieldInfo> FieldProperty = RegisterProperty<FieldInfo>(new PropertyInfo<FieldInfo>("Field", "Campo"));
    public FieldInfo Field
    {
      get { return GetProperty(FieldProperty); }
      set { SetProperty(FieldProperty, value); }
    }

    #endregion


    #region Overrides

    /// <summary>
    /// GroupName is the identity value reported to CSLA.
    /// </summary>
    public override object GetIdValue()

    {

      return GroupName;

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
