/*
 * Holds a user-defined report layout as a CSLA editable business object: its name, a set of colour
 * strings, summary and grand-total switches, and child collections of fields, sort fields and
 * groups. The collection getters create empty lists on first read and hook their ListChanged
 * events, so adding or removing items re-runs validation, marks the object dirty and notifies
 * bound views. OnDeserialized hooks those events again on lists that arrive through serialization.
 * Creation, deletion and saving go through the CSLA DataPortal, whose overrides call DAL and then
 * advance ConcurrencyId and clear dirty flags. GenerateDefStream turns the definition into
 * report-definition XML by filling a BodyGenerator template and saving it to a rewound
 * MemoryStream.
 */
using System;
using Csla;
using Csla.Data;
using Csla.Validation;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using MineRex;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Serializable is needed because CSLA moves business objects through the DataPortal by
    /// serialization, so every field here travels with the object unless it is marked otherwise.
    /// </summary>
    [Serializable]
    public class ReportDefinition : BusinessBase<ReportDefinition>
    {
        #region Properties


        /// <summary>
        /// Selection is view state only. NonSerialized drops it when the object is serialized, so a
        /// copy returned from the DataPortal comes back as false. NotUndoable keeps it out of
        /// CSLA's n-level undo snapshots.
        /// </summary>
        [NonSerialized]
        [NotUndoable]
        private bool m_IsSelected = false;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                // PropertyChanged is raised only on a real change, so assigning the same value
                // twice sends no extra notification to bound controls.
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// NotUndoable keeps the lock flag out of undo snapshots, so cancelling an edit does not
        /// revert it; unlike IsSelected, it is still serialized. Its setter raises no notification
        /// and does not mark the object dirty.
        /// </summary>
        [NotUndoable]
        private bool _Locked = false;
        public bool Locked
        {
            get { return _Locked; }
            set { _Locked = value; }
        }

        /// <summary>
        /// The third argument is the default, so a new object reads an empty string until
        /// DataPortal_Create assigns a GUID.
        /// </summary>
        public static readonly PropertyInfo<string> IdProperty =
            RegisterProperty<string>(new PropertyInfo<string>("Id", "Id", ""));
        /// <summary>
        /// DataObjectField(true, true) flags Id as the primary key and as an identity value for
        /// data-binding designers that read this attribute.
        /// </summary>
        [DataObjectField(true, true)]
        public string Id
        {
            get { return GetProperty<string>(IdProperty); }
            set { SetProperty<string>(IdProperty, value); }
        }

        /// <summary>
        /// Validated in AddBusinessRules by ReportNameRequired and by an 80-character limit.
        /// </summary>
        public static readonly PropertyInfo<string> ReportNameProperty =
            RegisterProperty<string>(new PropertyInfo<string>("ReportName", "Nome do relatório"));
        public string ReportName
        {
            get { return GetProperty<string>(ReportNameProperty); }
            set { SetProperty<string>(ReportNameProperty, value); }
        }

        /// <summary>
        /// The definition data is held as a Stream in the managed field. Nothing in this class
        /// reads, rewinds or disposes it, so its position and lifetime are up to whoever assigns
        /// it.
        /// </summary>
        public static readonly PropertyInfo<Stream> ReportDefDataProperty = RegisterProperty<Stream>(new PropertyInfo<Stream>("ReportDefData", "Dados da definição"));
        public Stream ReportDefData
        {
            get { return GetProperty<Stream>(ReportDefDataProperty); }
            set { SetProperty<Stream>(ReportDefDataProperty, value); }
        }

        /// <summary>
        /// Colour defaults are eight-digit hex strings with the alpha channel first. Each colour
        /// property below follows the same pattern, and none has a validation rule here.
        /// </summary>
        public static readonly PropertyInfo<string> BorderColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("BorderColor", "Cor de borda", "#FFFFFFFF"));
        public string BorderColor
        {
            get { return GetProperty<string>(BorderColorProperty); }
            set { SetProperty<string>(BorderColorProperty, value); }
        }

        public static readonly PropertyInfo<string> SeparatorsColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("SeparatorsColor", "Cor de linhas de separação", "#FFFFFFFF"));
        public string SeparatorsColor
        {
            get { return GetProperty<string>(SeparatorsColorProperty); }
            set { SetProperty<string>(SeparatorsColorProperty, value); }
        }

        public static readonly PropertyInfo<string> GroupTextBGColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("GroupTextBGColor", "Cor de fundo de texto de grupo", "#ff4c81be"));
        public string GroupTextBGColor
        {
            get { return GetProperty<string>(GroupTextBGColorProperty); }
            set { SetProperty<string>(GroupTextBGColorProperty, value); }
        }

        public static readonly PropertyInfo<string> GroupTextFGColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("GroupTextFGColor", "Cor de texto de grupo", "#ffffffff"));
        public string GroupTextFGColor
        {
            get { return GetProperty<string>(GroupTextFGColorProperty); }
            set { SetProperty<string>(GroupTextFGColorProperty, value); }
        }
        public static readonly PropertyInfo<string> FieldTitleBGColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("FieldTitleBGColor", "Cor de fundo de título", "#ffbacee6"));
        public string FieldTitleBGColor
        {
            get { return GetProperty<string>(FieldTitleBGColorProperty); }
            set { SetProperty<string>(FieldTitleBGColorProperty, value); }
        }

        public static readonly PropertyInfo<string> FieldTitleFGColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("FieldTitleFGColor", "Cor de texto de título", "#ff000000"));
        public string FieldTitleFGColor
        {
            get { return GetProperty<string>(FieldTitleFGColorProperty); }
            set { SetProperty<string>(FieldTitleFGColorProperty, value); }
        }
        public static readonly PropertyInfo<string> FieldDataBGColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("FieldDataBGColor", "Cor de fundo de dado", "#ffdae6f2"));
        public string FieldDataBGColor
        {
            get { return GetProperty<string>(FieldDataBGColorProperty); }
            set { SetProperty<string>(FieldDataBGColorProperty, value); }
        }

        public static readonly PropertyInfo<string> FieldDataFGColorProperty =
            RegisterProperty<string>(new PropertyInfo<string>("FieldDataFGColor", "Cor de texto de dado", "#ff000000"));
        public string FieldDataFGColor
        {
            get { return GetProperty<string>(FieldDataFGColorProperty); }
            set { SetProperty<string>(FieldDataFGColorProperty, value); }
        }

        /// <summary>
        /// Incremented by DataPortal_Insert and DataPortal_Update after each DAL call returns, so
        /// the in-memory value follows each save.
        /// </summary>
        public static readonly PropertyInfo<int> ConcurrencyIdProperty =
            RegisterProperty<int>(new PropertyInfo<int>("ConcurrencyId", "Versão"));
        public int ConcurrencyId
        {
            get { return GetProperty<int>(ConcurrencyIdProperty); }
            set { SetProperty<int>(ConcurrencyIdProperty, value); }
        }

        public static readonly PropertyInfo<bool> ResumeRptProperty =
            RegisterProperty<bool>(new PropertyInfo<bool>("ResumeRpt", "Analítico/Sintético", false));
        public bool ResumeRpt
        {
            get { return GetProperty<bool>(ResumeRptProperty); }
            set { SetProperty<bool>(ResumeRptProperty, value); }
        }

        public static readonly PropertyInfo<bool> ShowGrandTotalProperty =
            RegisterProperty<bool>(new PropertyInfo<bool>("ShowGrandTotal", "Mostrar total geral", false));
        public bool ShowGrandTotal
        {
            get { return GetProperty<bool>(ShowGrandTotalProperty); }
            set { SetProperty<bool>(ShowGrandTotalProperty, value); }
        }

        public static readonly PropertyInfo<GroupInfo> GrandTotalProperty =
            RegisterProperty<GroupInfo>(new PropertyInfo<GroupInfo>("GrandTotal", "Total geral", null, RelationshipTypes.Child));
        public GroupInfo GrandTotal
        {
            get
            {
                // The grand-total group is built lazily. When the managed field was never loaded
                // or holds null, a new GroupInfo with a fixed group name is stored with
                // LoadProperty, which sets the value without marking this object dirty or running
                // rules. Merely reading GrandTotal therefore does not make a clean definition look
                // edited.
                if (! FieldManager.FieldExists(GrandTotalProperty) || ReadProperty<GroupInfo>(GrandTotalProperty) == null)
                {//not loaded
                    var gi = GroupInfo.NewGroupInfo();                    
                    gi.GroupName = "Totais gerais";
                    LoadProperty<GroupInfo>(GrandTotalProperty, gi);
                }
                return GetProperty<GroupInfo>(GrandTotalProperty);
            }
            set { SetProperty<GroupInfo>(GrandTotalProperty, value); }
        }

        public static readonly PropertyInfo<colFieldInfo> FieldsProperty =
            RegisterProperty<colFieldInfo>(new PropertyInfo<colFieldInfo>("Fields", "Campos", RelationshipTypes.Child));
        public colFieldInfo Fields
        {
            get
            {
                // Same lazy pattern as GrandTotal. The ListChanged handler is attached only when
                // this getter creates the list, or when OnDeserialized finds an existing one.
                if (!FieldManager.FieldExists(FieldsProperty) || ReadProperty<colFieldInfo>(FieldsProperty) == null)
                {//not loaded
                    var fields = colFieldInfo.NewColFieldInfo();
                    fields.ListChanged += new ListChangedEventHandler(FieldsListChanged);
                    LoadProperty<colFieldInfo>(FieldsProperty, fields);
                }
                return GetProperty<colFieldInfo>(FieldsProperty);
            }
            set { SetProperty<colFieldInfo>(FieldsProperty, value); }
        }

        public static readonly PropertyInfo<colFieldInfo> SortFieldsProperty =
            RegisterProperty<colFieldInfo>(new PropertyInfo<colFieldInfo>("SortFields", "Campos ordenados", RelationshipTypes.Child));
        public colFieldInfo SortFields
        {
            get
            {
                // Sort fields use their own colFieldInfo instance with a separate handler, so
                // adding or removing a sort field re-checks SortFieldsProperty rather than
                // FieldsProperty.
                if (!FieldManager.FieldExists(SortFieldsProperty) || ReadProperty<colFieldInfo>(SortFieldsProperty) == null)
                {//not loaded
                    var fields = colFieldInfo.NewColFieldInfo();
                    fields.ListChanged += new ListChangedEventHandler(SortFieldsListChanged);
                    LoadProperty<colFieldInfo>(SortFieldsProperty, fields);
                }
                return GetProperty<colFieldInfo>(SortFieldsProperty);
            }
            set { SetProperty<colFieldInfo>(SortFieldsProperty, value); }
        }

        public static readonly PropertyInfo<colGroupInfo> GroupsProperty =
            RegisterProperty<colGroupInfo>(new PropertyInfo<colGroupInfo>("Groups", "Grupos", RelationshipTypes.Child));
        public colGroupInfo Groups
        {
            get
            {
                // Groups follow the same lazy creation, and GroupsListChanged is hooked here on
                // first read.
                if (!FieldManager.FieldExists(GroupsProperty) || ReadProperty<colGroupInfo>(GroupsProperty) == null)
                {//not loaded
                    var groups = colGroupInfo.NewColGroupInfo();
                    groups.ListChanged += new ListChangedEventHandler(GroupsListChanged);
                    LoadProperty<colGroupInfo>(GroupsProperty, groups);
                }
                return GetProperty<colGroupInfo>(GroupsProperty);
            }
            set { SetProperty<colGroupInfo>(GroupsProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The private constructor means callers obtain instances through NewReportDefinition or
        /// the DataPortal, which constructs the object by reflection.
        /// </summary>
        private ReportDefinition()
        {
            InitializeThis();
            /* require use of factory methods */
        }

        /// <summary>
        /// DataPortal.Create builds the object and runs DataPortal_Create. Because that override is
        /// RunLocal, it executes in the caller's process even when a remote portal is configured.
        /// </summary>
        public static ReportDefinition NewReportDefinition()
        {
            return DataPortal.Create<ReportDefinition>();
        }

        /// <summary>
        /// The object itself is passed as criteria, so DataPortal_Delete can read its Id. This is
        /// an immediate delete, separate from marking the object deleted and saving it.
        /// </summary>
        public static void DeleteReportDefinition(ReportDefinition rp)
        {
            DataPortal.Delete(new SingleCriteria<ReportDefinition,ReportDefinition>(rp));
        }

        #endregion

        #region DataPortal methods

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // BypassPropertyChecks lets the setter assign Id during creation without authorization
            // checks or per-property rule runs.
            using (BypassPropertyChecks)
            {
                // A GUID string has 36 characters including four hyphens; removing them leaves 32,
                // which is exactly the maximum enforced by the Id length rule.
                Id = Guid.NewGuid().ToString().Replace("-", "");//Id precisa estar definido para ser fetched na lista se "New" for clicado no menu ou do teolbar
            }

            // Running every rule at creation makes the new object report its broken rules at once,
            // such as an empty ReportName and an empty Fields list. It therefore starts invalid
            // until both are filled.
            ValidationRules.CheckRules();
        }

        protected override void DataPortal_DeleteSelf()
        {
            // Self-delete wraps this instance as criteria and reuses DataPortal_Delete, so only
            // one method calls the DAL delete.
            DataPortal_Delete(new SingleCriteria<ReportDefinition, ReportDefinition>(this));
        }

        protected override void DataPortal_Delete(object criteria)
        {
            // The as-cast yields null for any other criteria type, which ends in a
            // NullReferenceException instead of a delete.
            DAL.DeleteReportDefinition((criteria as SingleCriteria<ReportDefinition, ReportDefinition>).Value.Id);
        }

        protected override void DataPortal_Insert()
        {
            // The DAL call comes first. If it throws, the counter and dirty flags below are left
            // untouched and the object stays dirty.
            DAL.InsertReportDefinition(this);

            // The increment goes through SetProperty and marks the object dirty, so MarkClean must
            // follow it. Reversing the two would leave a just-saved object flagged as changed.
            ConcurrencyId += 1;
            base.MarkClean();
            // Reading Fields and Groups here creates empty lists if they were never loaded. Each
            // item is cleaned through its public MarkMeClean, so the parent's IsDirty, which also
            // reflects its children, can drop to false.
            foreach (var field in Fields)
            {
                field.MarkMeClean();
            }
            foreach (var grp in Groups)
            {
                grp.MarkMeClean();
            }

        }

        protected override void DataPortal_Update()
        {
            // Same sequence as DataPortal_Insert: persist through the DAL, advance the version,
            // then clear the dirty flags of this object and of the field and group items.
            DAL.UpdateReportDefinition(this);

            ConcurrencyId += 1;
            base.MarkClean();
            foreach (var field in Fields)
            {
                field.MarkMeClean();
            }
            foreach (var grp in Groups)
            {
                grp.MarkMeClean();
            }

        }

        #endregion

        #region Generate report definition

        public void BuildReportXml()
        {
            using (new WpfHourGlass())
            {

            }
        }

        /// <summary>
        /// These wrappers expose CSLA's protected MarkNew, MarkOld and MarkClean to code outside
        /// the class. MarkNew also marks the object dirty, while MarkOld marks it as persisted and
        /// clean.
        /// </summary>
        public void MarkMeNew()
        {
            base.MarkNew();
        }

        public void MarkMeOld()
        {
            base.MarkOld();
        }

        public void MarkMeClean()
        {
            base.MarkClean();
        }
        
        #endregion

        #region Business rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The required checks use the default priority 0 and the length checks use priority 1,
            // so each length rule is evaluated after the required rule for the same property.
            ValidationRules.AddRule(CommonRules.StringRequired, IdProperty);
            // The limit of 32 matches the length of the hyphen-free GUID assigned in
            // DataPortal_Create.
            ValidationRules.AddRule(CommonRules.StringMaxLength, new CommonRules.MaxLengthRuleArgs(IdProperty, 32), 1);
            ValidationRules.AddRule(ReportNameRequired, ReportNameProperty);
            // ReportName may hold at most 80 characters; a name of 81 or more breaks this rule.
            ValidationRules.AddRule(CommonRules.StringMaxLength, new CommonRules.MaxLengthRuleArgs(ReportNameProperty, 80), 1);
            // FieldsRequired is tied to FieldsProperty, so it runs on full rule checks and again
            // from FieldsListChanged whenever an item is added or removed.
            ValidationRules.AddRule(FieldsRequired, FieldsProperty);
        }

        /// <summary>
        /// Custom rule delegate: when Util.IsNullOrBlank reports the name as null or blank, it sets
        /// the message shown to the user and returns false.
        /// </summary>
        private static bool ReportNameRequired(object o, RuleArgs r)
        {
            if (Util.IsNullOrBlank((o as ReportDefinition).ReportName))
            {
                r.Description = "Nome do relatório requerido.";
                return false;
            }
            return true;
        }

        private static bool FieldsRequired(object o, RuleArgs r)
        {
            // Reading Fields creates an empty list when none exists, so an unloaded collection
            // counts as zero and breaks the rule.
            if ((o as ReportDefinition).Fields.Count == 0)
            {
                r.Description = "Nenhum campo foi informado para o relatório.";
                return false;
            }
            return true;
        }


        #endregion

        #region Children changed

        /// <summary>
        /// Edits inside a child property raise OnChildChanged. Calling MarkDirty afterwards makes
        /// this object itself dirty, so a save treats the definition as changed even when only a
        /// field or group was edited.
        /// </summary>
        protected override void OnChildChanged(ChildChangedEventArgs e)
        {
            base.OnChildChanged(e);
            MarkDirty();
        }

        #endregion


        #region List changed

        void SortFieldsListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                // Only additions and removals are handled here; other change types fall through.
                // Edits to existing items reach this object through OnChildChanged instead.
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                    case ListChangedType.ItemDeleted:
                        // After re-checking the sort-field rules, the object is marked dirty and
                        // AllErrors is raised, so views bound to the error summary refresh after
                        // each add or delete.
                        ValidationRules.CheckRules(SortFieldsProperty);

                        MarkDirty();
                        OnPropertyChanged("AllErrors");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are caught so they do not propagate into the list that raised the
                // event; ShowEventHandlerError reports them instead.
                MineRex.Util.ShowEventHandlerError(ex);
            }
        }


        void FieldsListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                    case ListChangedType.ItemDeleted:
                        // For example, removing the last field drops Count from 1 to 0. This check
                        // then re-runs FieldsRequired and the object becomes invalid with the
                        // no-field message; adding a field back clears it.
                        ValidationRules.CheckRules(FieldsProperty);

                        MarkDirty();
                        OnPropertyChanged("AllErrors");
                        break;
                }
            }
            catch (Exception ex)
            {
                MineRex.Util.ShowEventHandlerError(ex);
            }
        }

        void GroupsListChanged(object sender, ListChangedEventArgs e)
        {
            try
            {
                switch (e.ListChangedType)
                {
                    case ListChangedType.ItemAdded:
                    case ListChangedType.ItemDeleted:
                        // Groups get the same treatment as fields: an add or remove re-checks
                        // GroupsProperty, marks the object dirty and refreshes AllErrors.
                        ValidationRules.CheckRules(GroupsProperty);

                        MarkDirty();
                        OnPropertyChanged("AllErrors");
                        break;
                }
            }
            catch (Exception ex)
            {
                MineRex.Util.ShowEventHandlerError(ex);
            }
        }

        #endregion

        
        #region Initialização

        private void InitializeThis()
        {

        }

        #endregion

        #region Set events


        /// <summary>
        /// The getters attach ListChanged only when they create a list, so lists that arrive
        /// through deserialization are hooked here. FieldExists and the null checks skip any
        /// collection that was never loaded before serialization.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            base.OnDeserialized(context);
            if (FieldManager.FieldExists(FieldsProperty))
            {
                var fields = ReadProperty<colFieldInfo>(FieldsProperty);
                if(fields != null) fields.ListChanged += new ListChangedEventHandler(FieldsListChanged);
            }
            if (FieldManager.FieldExists(SortFieldsProperty))
            {
                var fields = ReadProperty<colFieldInfo>(SortFieldsProperty);
                if(fields != null) fields.ListChanged += new ListChangedEventHandler(SortFieldsListChanged);
            }
            if(FieldManager.FieldExists(GroupsProperty))
            {
                var grps = ReadProperty<colGroupInfo>(GroupsProperty);
                if(grps != null) grps.ListChanged += new ListChangedEventHandler(GroupsListChanged);
            }
            InitializeThis();
            
        }

        #endregion
        
        /// <summary>
        /// Returns the Id string as this object's identity value for CSLA.
        /// </summary>
        public override object GetIdValue()
        {
            return Id;
        }

        /// <summary>
        /// Public entry point for the definition stream. Any failure is rethrown with a Portuguese
        /// message, followed by a line break and the inner message, and the original exception is
        /// kept as InnerException.
        /// </summary>
        public Stream GenerateDefStream()
        {
            try
            {
                return WriteReportDefinition();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro na geração do arquivo de definições do relatório." + Environment.NewLine + ex.Message, ex);
            }
        }

        public XmlElement AddElement(XmlElement parent, String name, String value)
        {
            // Elements are created through the parent's owner document in the 2010
            // report-definition namespace. A prefixed name such as rd:ReportID keeps its prefix
            // but is still bound to this namespace URI.
            XmlElement newElement = parent.OwnerDocument.CreateElement(name, "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition");
            // The element is appended before its text is set. A null value leaves it empty, which
            // is how container elements such as DataSources and Fields are made.
            parent.AppendChild(newElement);
            if (value != null)
            {
                newElement.InnerText = value;
            }
            return newElement;
        }

        private Stream WriteReportDefinition()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // BodyGenerator.BuildTemplate supplies the skeleton XML. BuildBody then writes
                // into its root element, working from this definition and that element.
                string template = BodyGenerator.BuildTemplate();

                xmlDoc.LoadXml(template);

                XmlElement report = xmlDoc.DocumentElement;
                var bg = new BodyGenerator(this, report);
                bg.BuildBody();
                var xml = xmlDoc.InnerXml;
                // Elements written without a namespace under a root with a default namespace
                // serialize with xmlns="". This text replacement rewrites every such declaration
                // to the 2008 report-definition URI, and reloading makes the DOM carry those
                // namespaces before it is saved.
                xml = xml.Replace(" xmlns=\"\"", " xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition\"").Trim();
                xmlDoc.LoadXml(xml);

                // Saving through an XmlTextWriter into a MemoryStream produces UTF-8 bytes. The
                // writer is left open because closing it would also close the stream handed back
                // to the caller.
                var tw = new XmlTextWriter(new MemoryStream(), System.Text.Encoding.UTF8);
                xmlDoc.Save(tw);

                var stream = tw.BaseStream;
                // Rewinding to 0 lets the caller read the document from its first byte; otherwise
                // a reader would start at the end and see nothing.
                stream.Position = 0;

                return stream;
            }
            catch (Exception ex)
            {
                // This keeps the same message and wraps the exception, so GenerateDefStream's
                // wrapper receives it as its inner exception.
                throw new Exception(ex.Message, ex);
            }

        }

        /// <summary>
        /// Builds the report skeleton by hand: fixed header elements, one data source, two typed
        /// data sets, and a Page element taken from an embedded resource, all appended to the
        /// Report root.
        /// </summary>
        private void WriteReportDefinitionOld(StreamWriter sw)
        {
            XmlDocument xmlDoc = new XmlDocument();
            string template = @"<Report xmlns=""http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition"">
</Report>";
            // The template declares the 2010 namespace as its default, the same URI AddElement
            // uses, so the added elements match the root's namespace.
            xmlDoc.Load(new System.IO.StringReader(template));

            // FirstChild is the Report element because the template string starts directly with it
            // and has no XML declaration.
            XmlElement report = (XmlElement)xmlDoc.FirstChild;

            AddElement(report, "AutoRefresh", "0");
            AddElement(report, "ConsumeContainerWhitespace", "true");
            AddElement(report, "rd:ReportUnitType", "Cm");
            AddElement(report, "Width", "25.99378cm");
            AddElement(report, "rd:ReportID", "716be01e-885e-4505-8c68-0a00b09d4b8d");

            //criação elemento DataSources
            XmlElement dts = AddElement(report, "DataSources", null);
            // A single data source is declared, and each Query below refers to it by the Name
            // attribute set here.
            XmlElement dt = AddElement(dts, "DataSource", null);
            // The attribute is created without a namespace, so Name is written as a plain
            // attribute.
            dt.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = "CashPrevRepGenLib";
            XmlElement dtcon = AddElement(dt, "ConnectionProperties", null);
            AddElement(dtcon, "DataProvider", @"System.Data.DataSet");
            AddElement(dtcon, "ConnectString", @"/* Local Connection */");
            AddElement(dt, "rd:DataSourceID", @"ad1fec12-5cdc-4993-b002-923a2d3b5f38");//criado um novo

            //criação elemento DataSets
            XmlElement dss = AddElement(report, "DataSets", null);

            // Each Field pairs a Name attribute with a DataField and an rd:TypeName giving the
            // .NET type of the column. The same sequence repeats for every column of this first
            // data set.
            XmlElement ds = AddElement(dss, "DataSet", null);
            ds.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = "LancamentosDS";
            XmlElement flds = AddElement(ds, "Fields", null);
            XmlElement fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"CodCentroCusto";
            AddElement(fld, "DataField", @"CodCentroCusto");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"CodConta";
            AddElement(fld, "DataField", @"CodConta");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"CodRecDesp";
            AddElement(fld, "DataField", @"CodRecDesp");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Data";
            AddElement(fld, "DataField", @"Data");
            AddElement(fld, "rd:TypeName", @"System.DateTime");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DataReferencia";
            AddElement(fld, "DataField", @"DataReferencia");
            AddElement(fld, "rd:TypeName", @"System.DateTime");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DesCentroDeCusto";
            AddElement(fld, "DataField", @"DesCentroDeCusto");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DesCliente";
            AddElement(fld, "DataField", @"DesCliente");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DesConta";
            AddElement(fld, "DataField", @"DesConta");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DesFornecedor";
            AddElement(fld, "DataField", @"DesFornecedor");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DesMovimentacao";
            AddElement(fld, "DataField", @"DesMovimentacao");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"DesUsuario";
            AddElement(fld, "DataField", @"DesUsuario");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Documento";
            AddElement(fld, "DataField", @"Documento");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Historico";
            AddElement(fld, "DataField", @"Historico");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Id";
            AddElement(fld, "DataField", @"Id");
            AddElement(fld, "rd:TypeName", @"System.Int32");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"IdLogin";
            AddElement(fld, "DataField", @"IdLogin");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"IdParceiroComl";
            AddElement(fld, "DataField", @"IdParceiroComl");
            AddElement(fld, "rd:TypeName", @"System.Int32");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"IdUsuario";
            AddElement(fld, "DataField", @"IdUsuario");
            AddElement(fld, "rd:TypeName", @"System.Int32");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Realizado";
            AddElement(fld, "DataField", @"Realizado");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Valor";
            AddElement(fld, "DataField", @"Valor");
            AddElement(fld, "rd:TypeName", @"System.Decimal");
            // The Query links the data set to the data source named above, and rd:DataSetInfo
            // records the object type the rows come from.
            XmlElement qry = AddElement(ds, "Query", null);
            AddElement(qry, "DataSourceName", @"CashPrevRepGenLib");
            AddElement(qry, "CommandText", @"/* Local Query */");
            XmlElement inf = AddElement(ds, "rd:DataSetInfo", null);
            AddElement(inf, "rd:DataSetName", @"CashPrevRepGenLib");
            AddElement(inf, "rd:TableName", @"Lancamento");
            AddElement(inf, "rd:ObjectDataSourceType", @"CashPrevRepGenLib.Lancamento, CashRLib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");

            //segundo DataSet
            ds = AddElement(dss, "DataSet", null);
            // The second data set follows the same Field, Query and DataSetInfo layout, with two
            // columns, one of them a byte array.
            ds.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = "CompanyInfoDS";
            flds = AddElement(ds, "Fields", null);
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"Company";
            AddElement(fld, "DataField", @"Company");
            AddElement(fld, "rd:TypeName", @"System.String");
            fld = AddElement(flds, "Field", null);
            fld.Attributes.Append(xmlDoc.CreateAttribute("Name")).Value = @"ImageData";
            AddElement(fld, "DataField", @"ImageData");
            AddElement(fld, "rd:TypeName", @"System.Byte[]");
            qry = AddElement(ds, "Query", null);
            AddElement(qry, "DataSourceName", @"CashPrevRepGenLib");
            AddElement(qry, "CommandText", @"/* Local Query */");
            inf = AddElement(ds, "rd:DataSetInfo", null);
            AddElement(inf, "rd:DataSetName", @"CashPrevRepGenLib");
            AddElement(inf, "rd:TableName", @"CompanyInfoRpt");
            AddElement(inf, "rd:ObjectDataSourceType", @"CashPrevRepGenLib.CompanyInfoRpt, CashRLib, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");

            //elemento Page
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var xdoc = new XmlDocument();
            // The Page element comes from an XML resource embedded in this assembly.
            // GetManifestResourceStream returns null when the name does not match, and reading
            // from that null stream fails.
            var xrdr = new XmlTextReader(assembly.GetManifestResourceStream("CashPrevRepGenLib.Reports.Xmls.Page.xml"));
            xdoc.Load(xrdr);
            var nde = xdoc.DocumentElement;
            // ImportNode with deep set to true copies the Page element and its whole subtree into
            // xmlDoc, because a node owned by another document cannot be appended directly.
            var impNde = xmlDoc.ImportNode(nde, true);
            report.AppendChild(impNde);
        }
    }
}
