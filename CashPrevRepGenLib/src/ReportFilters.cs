/*
 * Holds one set of report filter criteria as a CSLA editable business object: ids, a name, two
 * optional date periods (due date and reference date), status flags, and five child account
 * collections, each with a flag for showing sub-items. NewReportFilters goes through
 * DataPortal_Create, which assigns a fresh Id and a numbered default name, then sets ReportId,
 * validates and marks the object clean. Saving calls the DAL insert or update, increments
 * ConcurrencyId and recursively marks every account tree clean. VerificarDatas chains the date
 * checks and stops at the first failure. AjustaListas reconciles a stored account list with the
 * current one by account code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Csla;
using Csla.Core;
using Csla.Validation;
using MineRex;

namespace CashPrevRepGenLib
{
    [Serializable]
    public class ReportFilters : BusinessBase<ReportFilters>
    {

        #region Attributes

        // Relação para saber se a lista de correlação entre as contas antigas e atuais está desatualizada
        [NotUndoable]
        private Boolean _ListasAtualizadas;

        // Listas correntes devidamente atualizadas
        [NotUndoable]
        private colAccountInfo _ListaContas;
        [NotUndoable]
        private colAccountInfo _ListaRecDesps;
        [NotUndoable]
        private colAccountInfo _ListaCCustos;
        [NotUndoable]
        private colAccountInfo _ListaClientes;
        [NotUndoable]
        private colAccountInfo _ListaFornecedores;

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that instances come only from the data portal, which runs DataPortal_Create.
        /// </summary>
        private ReportFilters()
        { /* require use of factory methods */ }

        /// <summary>
        /// DataPortal_Create has already set Id and FilterName and checked the rules. ReportId is
        /// assigned inside BypassPropertyChecks, so no rule or change notification runs for it, and
        /// CheckRules is then called again to include it. MarkClean makes a new, unedited filter
        /// report no pending changes, but it stays new, so a later save inserts it.
        /// </summary>
        public static ReportFilters NewReportFilters(string reportId)
        {
            ReportFilters item = DataPortal.Create<ReportFilters>();
            using (item.BypassPropertyChecks)
            {
                item.ReportId = reportId;
            }
            item.ValidationRules.CheckRules();
            item.MarkClean();
            return item;
        }

        /// <summary>
        /// Like the list properties below, this is a plain accessor over a NotUndoable field, not a
        /// managed property, so assigning it does not touch IsDirty.
        /// </summary>
        public Boolean ListasAtualizadas
        {
            get { return _ListasAtualizadas; }
            set { _ListasAtualizadas = value; }
        }

        /// <summary>
        /// Separate from the managed child property Contas: replacing this list has no effect on
        /// dirty state, validation or OnChildChanged.
        /// </summary>
        public colAccountInfo ListaContas
        {
            get { return _ListaContas; }
            set { _ListaContas = value; }
        }

        public colAccountInfo ListaRecDesps
        {
            get { return _ListaRecDesps; }
            set { _ListaRecDesps = value; }
        }

        public colAccountInfo ListaCCustos
        {
            get { return _ListaCCustos; }
            set { _ListaCCustos = value; }
        }

        public colAccountInfo ListaClientes
        {
            get { return _ListaClientes; }
            set { _ListaClientes = value; }
        }

        public colAccountInfo ListaFornecedores
        {
            get { return _ListaFornecedores; }
            set { _ListaFornecedores = value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Marks Id as primary key and identity for designer and data-source tooling. GetIdValue
        /// also returns it.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        public string Id
        {
            get { return GetProperty<string>(IdProperty); }
            set { SetProperty<string>(IdProperty, value); }
        }
        /// <summary>
        /// Defaults to empty, which fails the StringRequired rule until DataPortal_Create sets a
        /// 32-character value, the exact maximum the length rule allows.
        /// </summary>
        public static readonly PropertyInfo<string> IdProperty = RegisterProperty<string>(new PropertyInfo<string>("Id", "Id", ""));

        public string ReportId
        {
            get { return GetProperty<string>(ReportIdProperty); }
            set { SetProperty<string>(ReportIdProperty, value); }
        }
        public static readonly PropertyInfo<string> ReportIdProperty = RegisterProperty<string>(new PropertyInfo<string>("ReportId", "Id. Relatório", ""));

        public string FilterName
        {
            get { return GetProperty<string>(FilterNameProperty); }
            set { SetProperty<string>(FilterNameProperty, value); }
        }
        /// <summary>
        /// No default value, so the name is only valid after DataPortal_Create or a caller sets it.
        /// It is limited to 80 characters and must pass FilterNamePropRequired.
        /// </summary>
        public static readonly PropertyInfo<string> FilterNameProperty = RegisterProperty<string>(new PropertyInfo<string>("FilterName", "Nome dos critérios"));

        public string Description
        {
            get { return GetProperty<string>(DescriptionProperty); }
            set { SetProperty<string>(DescriptionProperty, value); }
        }
        public static readonly PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(new PropertyInfo<string>("Description", "Descrição"));

        public string Expression
        {
            get { return GetProperty<string>(ExpressionProperty); }
            set { SetProperty<string>(ExpressionProperty, value); }
        }
        public static readonly PropertyInfo<string> ExpressionProperty = RegisterProperty<string>(new PropertyInfo<string>("Expression", "Expressão"));

        public string Document
        {
            get { return GetProperty<string>(DocumentProperty); }
            set { SetProperty<string>(DocumentProperty, value); }
        }
        public static readonly PropertyInfo<string> DocumentProperty = RegisterProperty<string>(new PropertyInfo<string>("Document", "Documento"));

        /// <summary>
        /// DataIni and DataFim form the due-date period. Either may be null, and the checks below
        /// decide which combinations are accepted.
        /// </summary>
        public DateTime? DataIni
        {
            get { return GetProperty<DateTime?>(DataIniProperty); }
            set { SetProperty<DateTime?>(DataIniProperty, value); }
        }
        public static readonly PropertyInfo<DateTime?> DataIniProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("DataIni", "Data inicial de vencimento", null));

        public DateTime? DataFim
        {
            get { return GetProperty<DateTime?>(DataFimProperty); }
            set { SetProperty<DateTime?>(DataFimProperty, value); }
        }
        public static readonly PropertyInfo<DateTime?> DataFimProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("DataFim", "Data final de vencimento", null));

        /// <summary>
        /// DataRefIni and DataRefFim form the reference period. It is validated the same way as the
        /// due-date pair.
        /// </summary>
        public DateTime? DataRefIni
        {
            get { return GetProperty<DateTime?>(DataRefIniProperty); }
            set { SetProperty<DateTime?>(DataRefIniProperty, value); }
        }
        public static readonly PropertyInfo<DateTime?> DataRefIniProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("DataRefIni", "Data inicial de referência", null));

        public DateTime? DataRefFim
        {
            get { return GetProperty<DateTime?>(DataRefFimProperty); }
            set { SetProperty<DateTime?>(DataRefFimProperty, value); }
        }
        public static readonly PropertyInfo<DateTime?> DataRefFimProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("DataRefFim", "Data final de referência", null));

        public Boolean Realizado
        {
            get { return GetProperty<Boolean>(RealizadoProperty); }
            set { SetProperty<Boolean>(RealizadoProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> RealizadoProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("Realizado", "Realizado"));

        public Boolean NaoRealizado
        {
            get { return GetProperty<Boolean>(NaoRealizadoProperty); }
            set { SetProperty<Boolean>(NaoRealizadoProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> NaoRealizadoProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("NaoRealizado", "NaoRealizado"));

        public Boolean Pendente
        {
            get { return GetProperty<Boolean>(PendenteProperty); }
            set { SetProperty<Boolean>(PendenteProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> PendenteProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("Pendente", "Pendente para baixa"));

        public Boolean Estornado
        {
            get { return GetProperty<Boolean>(EstornadoProperty); }
            set { SetProperty<Boolean>(EstornadoProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> EstornadoProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("Estornado", "Estornado"));

        public colAccountInfo Contas
        {
            get { return GetProperty<colAccountInfo>(ContasProperty); }
            set { SetProperty<colAccountInfo>(ContasProperty, value); }
        }
        /// <summary>
        /// Registered as a child relationship, so CSLA treats the collection as part of this
        /// object, and changes inside it reach OnChildChanged.
        /// </summary>
        public static readonly PropertyInfo<colAccountInfo> ContasProperty = RegisterProperty<colAccountInfo>(new PropertyInfo<colAccountInfo>("Contas", "Contas", RelationshipTypes.Child));

        public Boolean ShowSubContas
        {
            get { return GetProperty<Boolean>(ShowSubContasProperty); }
            set { SetProperty<Boolean>(ShowSubContasProperty, value); }
        }
        /// <summary>
        /// Defaults to true. ShowSubRecDesps and ShowSubCCustos follow the same pattern for their
        /// collections.
        /// </summary>
        public static readonly PropertyInfo<Boolean> ShowSubContasProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("ShowSubContas", "Exibir subcontas", true));

        /// <summary>
        /// Calls MarkDirty explicitly so that any edit inside a child account collection makes this
        /// filter dirty and therefore savable.
        /// </summary>
        protected override void OnChildChanged(ChildChangedEventArgs e)
        {
            base.OnChildChanged(e);
            MarkDirty();
        }

        public colAccountInfo RecDesps
        {
            get { return GetProperty<colAccountInfo>(RecDespsProperty); }
            set { SetProperty<colAccountInfo>(RecDespsProperty, value); }
        }
        public static readonly PropertyInfo<colAccountInfo> RecDespsProperty = RegisterProperty<colAccountInfo>(new PropertyInfo<colAccountInfo>("RecDesps", "RecDesps", RelationshipTypes.Child));

        public Boolean ShowSubRecDesps
        {
            get { return GetProperty<Boolean>(ShowSubRecDespsProperty); }
            set { SetProperty<Boolean>(ShowSubRecDespsProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> ShowSubRecDespsProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("ShowSubRecDesps", "Exibir subreceitas/despesas", true));

        public colAccountInfo CCustos
        {
            get { return GetProperty<colAccountInfo>(CCustosProperty); }
            set { SetProperty<colAccountInfo>(CCustosProperty, value); }
        }
        public static readonly PropertyInfo<colAccountInfo> CCustosProperty = RegisterProperty<colAccountInfo>(new PropertyInfo<colAccountInfo>("CCustos", "CCustos", RelationshipTypes.Child));

        public Boolean ShowSubCCustos
        {
            get { return GetProperty<Boolean>(ShowSubCCustosProperty); }
            set { SetProperty<Boolean>(ShowSubCCustosProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> ShowSubCCustosProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("ShowSubCCustos", "Exibir subcentros de custo/lucro", true));

        public colAccountInfo Clientes
        {
            get { return GetProperty<colAccountInfo>(ClientesProperty); }
            set { SetProperty<colAccountInfo>(ClientesProperty, value); }
        }
        public static readonly PropertyInfo<colAccountInfo> ClientesProperty = RegisterProperty<colAccountInfo>(new PropertyInfo<colAccountInfo>("Clientes", "Clientes", RelationshipTypes.Child));

        public colAccountInfo Fornecedores
        {
            get { return GetProperty<colAccountInfo>(FornecedoresProperty); }
            set { SetProperty<colAccountInfo>(FornecedoresProperty, value); }
        }
        public static readonly PropertyInfo<colAccountInfo> FornecedoresProperty = RegisterProperty<colAccountInfo>(new PropertyInfo<colAccountInfo>("Fornecedores", "Fornecedores", RelationshipTypes.Child));

        /// <summary>
        /// Incremented locally after each successful DAL insert or update, so the in-memory value
        /// moves with each save.
        /// </summary>
        public int ConcurrencyId
        {
            get { return GetProperty<int>(ConcurrencyIdProperty); }
            set { SetProperty<int>(ConcurrencyIdProperty, value); }
        }
        public static readonly PropertyInfo<int> ConcurrencyIdProperty = RegisterProperty<int>(new PropertyInfo<int>("ConcurrencyId", "Versão"));

        public Boolean Dummy
        {
            get { return GetProperty<Boolean>(DummyProperty); }
            set { SetProperty<Boolean>(DummyProperty, value); }
        }
        public static readonly PropertyInfo<Boolean> DummyProperty = RegisterProperty<Boolean>(new PropertyInfo<Boolean>("Dummy", "Dummy"));

        #endregion

        #region Overrides

        /// <summary>
        /// Gives CSLA the Id string as this object's identity value.
        /// </summary>
        public override object GetIdValue()
        {
            return Id;
        }

        /// <summary>
        /// MarkMeNew, MarkMeOld and MarkMeClean expose CSLA's protected state setters to outside
        /// callers. This changes whether the next save inserts or updates, and whether the object
        /// reports pending changes.
        /// </summary>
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

        #region Business Rules

        /// <summary>
        /// Id is required and limited to 32 characters, and FilterName is limited to 80. The length
        /// rules use priority 1 and the required rules use the default priority, and CSLA evaluates
        /// lower priority numbers first.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            ValidationRules.AddRule(CommonRules.StringRequired, new RuleArgs(IdProperty));
            ValidationRules.AddRule(CommonRules.StringMaxLength, new CommonRules.MaxLengthRuleArgs(IdProperty, 32), 1);
            ValidationRules.AddRule(CommonRules.StringMaxLength, new CommonRules.MaxLengthRuleArgs(FilterNameProperty, 80), 1);
            ValidationRules.AddRule(FilterNamePropRequired, new RuleArgs(FilterNameProperty));
        }

        /// <summary>
        /// Static, so the counter is shared by every instance in the process and counts all
        /// creations. The first filter is named "Novos", the second "Novos 1", the third "Novos 2".
        /// </summary>
        static int NewFilterNumber = 0;

        #endregion

        #region Verificações de Regras

        /// <summary>
        /// Has the rule-handler shape (target, RuleArgs) and runs the date checks in a fixed order,
        /// returning at the first failure so r.Description holds only that message. For example,
        /// with only DataIni set, PeriodRequired fails with the "at least one period" message
        /// before PerVencimentoIncompleto could report the incomplete due period.
        /// </summary>
        static public Boolean VerificarDatas(ReportFilters o, RuleArgs r)
        {
            if (!PeriodRequired(o, r))
            {
                return false;
            }

            if (!PerVencDataIniDataFim(o, r))
            {
                return false;
            }

            if (!PerRefDataIniDataFim(o, r))
            {
                return false;
            }
            if (!PerVencimentoIncompleto(o, r))
            {
                return false;
            }

            if (!PerReferenciaIncompleto(o, r))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails only when both due dates are present and the start is later than the end. Equal
        /// dates pass, and a missing date passes here because PerVencimentoIncompleto handles that
        /// case.
        /// </summary>
        static private Boolean PerVencDataIniDataFim(Object o, RuleArgs r)
        {
            ReportFilters reportFilter = o as ReportFilters;
            if (reportFilter.DataIni.HasValue)
            {
                if (reportFilter.DataFim.HasValue)
                {
                    if (reportFilter.DataIni.Value.CompareTo(reportFilter.DataFim.Value) > 0)
                    {
                        r.Description = "Data inicial do período de vencimento maior que a data final.";
                        return false;
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Same comparison for the reference period: for example, a start of the 10th with an end
        /// of the 5th fails, while the 5th to the 5th passes.
        /// </summary>
        static private Boolean PerRefDataIniDataFim(Object o, RuleArgs r)
        {
            ReportFilters reportFilter = o as ReportFilters;
            if (reportFilter.DataRefIni.HasValue)
            {
                if (reportFilter.DataRefFim.HasValue)
                {
                    if (reportFilter.DataRefIni.Value.CompareTo(reportFilter.DataRefFim.Value) > 0)
                    {
                        r.Description = "Data inicial do período por referência maior que a data final.";
                        return false;
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails when exactly one of the two reference dates is set. Both set or both null pass.
        /// </summary>
        static private Boolean PerReferenciaIncompleto(Object o, RuleArgs r)
        {
            ReportFilters reportFilter = o as ReportFilters;
            if ((reportFilter.DataRefFim.HasValue)
                || (reportFilter.DataRefIni.HasValue))
            {
                if ((!reportFilter.DataRefFim.HasValue)
                    || (!reportFilter.DataRefIni.HasValue))
                {
                    r.Description = "Faltando completar a informação do período por referência.";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counterpart for the due-date pair: it fails when only one of DataIni or DataFim is
        /// present.
        /// </summary>
        static private Boolean PerVencimentoIncompleto(Object o, RuleArgs r)
        {
            ReportFilters reportFilter = o as ReportFilters;
            if ((reportFilter.DataIni.HasValue)
                || (reportFilter.DataFim.HasValue))
            {
                if ((!reportFilter.DataIni.HasValue)
                    || (!reportFilter.DataFim.HasValue))
                {
                    r.Description = "Faltando completar a informação do período por vencimento.";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passes if either period is fully filled. For example, a complete due period with only
        /// DataRefIni set passes here, and PerReferenciaIncompleto then rejects the partial
        /// reference period.
        /// </summary>
        static private Boolean PeriodRequired(Object o, RuleArgs r)
        {
            ReportFilters reportFilter = o as ReportFilters;

            if ((!reportFilter.DataRefIni.HasValue)
                || (!reportFilter.DataRefFim.HasValue))
            {
                if ((!reportFilter.DataIni.HasValue)
                    || (!reportFilter.DataFim.HasValue))
                {
                    r.Description = "Ao menos um período de datas deve ser informado.";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fails whenever Util.IsNullOrBlank reports the name as blank. It is registered against
        /// FilterNameProperty, so the message appears on that property.
        /// </summary>
        static private Boolean FilterNamePropRequired(Object o, RuleArgs r)
        {
            
            if (Util.IsNullOrBlank((o as ReportFilters).FilterName))
            {
                r.Description = "Nome do filtro não pode ser nulo.";
                return false;
            }

            return true;
        }

        #endregion

        #region Métodos auxiliares para Pesquisa de Contas

        /// <summary>
        /// Brings velha (a stored account list) into line with atual (the current accounts),
        /// matching by Codigo. For example, with atual {A,B} and velha {B,C}: B in velha takes A...
        /// rather, B in velha takes the current name and Inativa, A is appended, and C is removed,
        /// giving {B,A}. If velha holds two entries with the same Codigo, both are refreshed.
        /// </summary>
        public void AjustaListas(colAccountInfo atual, colAccountInfo velha)
        {
            List<AccountInfo> lista = new List<AccountInfo>();

            // Left outer join from atual to velha: c is null when a current account has no stored
            // counterpart.
            foreach (var pair in from a in atual
                                 join b in velha on a.Codigo equals b.Codigo into ng
                                 from c in ng.DefaultIfEmpty()
                                 select new { presentAccount = a, oldaccount = c })
            {
                if (pair.oldaccount != null)
                {
                    pair.oldaccount.AccountName = pair.presentAccount.AccountName;
                    pair.oldaccount.Inativa = pair.presentAccount.Inativa;
                    // The refresh comes from the current data, not from a user edit, so the entry
                    // is marked clean and does not make the filter dirty.
                    pair.oldaccount.MarkMeClean();
                }
                else
                {
                    // New accounts are collected and appended only after the loop so that velha is
                    // not changed while the join query is reading it. The appended items are the
                    // same AccountInfo objects held by atual.
                    lista.Add(pair.presentAccount);
                }

            }

            velha.AddRange(lista);

            lista = new List<AccountInfo>();

            // Reverse left join from velha to atual: a null presentAccount marks a stored account
            // that no longer exists in the current list.
            foreach (var pair in from b in velha
                                 join a in atual on b.Codigo equals a.Codigo into ng
                                 from c in ng.DefaultIfEmpty()
                                 select new { presentAccount = c, oldaccount = b })
            {
                if (pair.presentAccount == null)
                {
                    lista.Add(pair.oldaccount);
                }
            }

            // Removal also waits until the query has finished enumerating velha, and uses
            // RemoveWithoutDeletion rather than an ordinary remove.
            foreach (AccountInfo a in lista)
            {
                velha.RemoveWithoutDeletion(a);
            }
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// RunLocal makes the data portal run this on the calling side. The Guid without hyphens is
        /// 32 hex characters, exactly the Id length limit.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            using (BypassPropertyChecks)
            {
                Id = Guid.NewGuid().ToString().Replace("-", "");

                if (NewFilterNumber > 0)
                {
                    FilterName = "Novos " + NewFilterNumber.ToString();
                }
                else
                {
                    FilterName = "Novos";
                }
                // The counter is incremented after use, so the first creation sees 0 and gets the
                // plain name.
                NewFilterNumber++;

            }
            ValidationRules.CheckRules();
        }

        /// <summary>
        /// Wraps itself in a SingleCriteria so that immediate and deferred deletion share the
        /// single DAL call keyed by Id.
        /// </summary>
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(new SingleCriteria<ReportFilters, ReportFilters>(this));
        }

        protected override void DataPortal_Delete(object criteria)
        {
            // Expects criteria to be a SingleCriteria<ReportFilters, ReportFilters> carrying the
            // filter whose Id is deleted.
            DAL.DeleteReporFilters((criteria as SingleCriteria<ReportFilters, ReportFilters>).Value.Id);
        }

        /// <summary>
        /// After the DAL write, the counter is bumped and every account in the five collections is
        /// marked clean. All five collections must be non-null, because the top level is enumerated
        /// without a null check.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            DAL.InsertReportFilter(this);
            ConcurrencyId += 1;

            MarkChildrenAsClean(Contas);
            MarkChildrenAsClean(RecDesps);
            MarkChildrenAsClean(CCustos);
            MarkChildrenAsClean(Clientes);
            MarkChildrenAsClean(Fornecedores);

        }

        /// <summary>
        /// Walks depth-first, clearing each account and then its Children, at any depth. A null
        /// Children ends that branch.
        /// </summary>
        private void MarkChildrenAsClean(colAccountInfo col)
        {
            foreach (AccountInfo account in col)
            {
                account.MarkMeClean();
                if (account.Children != null)
                {
                    MarkChildrenAsClean(account.Children);
                }
            }

        }

        /// <summary>
        /// Deletes by id directly through the DAL, without loading the object or passing through
        /// the data portal.
        /// </summary>
        public static void DeleteReportFilters(string id)
        {
            DAL.DeleteReporFilters(id);
        }

        /// <summary>
        /// Mirrors DataPortal_Insert: DAL update, ConcurrencyId increment, then recursive cleaning
        /// of all five account trees.
        /// </summary>
        protected override void DataPortal_Update()
        {
            DAL.UpdateReportFilter(this);
            ConcurrencyId += 1;

            MarkChildrenAsClean(Contas);
            MarkChildrenAsClean(RecDesps);
            MarkChildrenAsClean(CCustos);
            MarkChildrenAsClean(Clientes);
            MarkChildrenAsClean(Fornecedores);
        }

        #endregion

        /// <summary>
        /// Public entry point for re-running every registered rule, for example after fields were
        /// set under BypassPropertyChecks.
        /// </summary>
        public void DoCheckRules()
        {
            base.ValidationRules.CheckRules();
        }


    }
}
