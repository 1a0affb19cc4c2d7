using System;
using System.Collections.Generic;
using MineRex;
using MineRex.ViewModels;
using Xunit;

namespace MineRex.Tests
{
    /// <summary>A screen model as a caller writes one: two properties, a rule on each.</summary>
    [Serializable]
    public class PersonVM : ViewModelBase
    {
        string name = "Ana";
        int age = 30;

        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }
        public int Age { get { return age; } set { age = value; OnPropertyChanged("Age"); } }

        protected override List<Rule> CreateRules()
        {
            return new List<Rule>
            {
                new RegexRule("Name", "Nome é obrigatório.", @"\S"),
                new SimpleRule("Age", "Idade deve ser ao menos 18.", () => age >= 18),
            };
        }
    }

    public class ViewModelBaseTests
    {
        [Fact]
        public void RulesReportByPropertyAndForTheWholeObject()
        {
            var vm = new PersonVM { Name = " ", Age = 17 };

            Assert.Equal("Nome é obrigatório.", vm["Name"]);
            Assert.Equal("Idade deve ser ao menos 18.", vm[" Age "]);
            Assert.Null(vm["Other"]);
            Assert.Equal("Nome é obrigatório." + Environment.NewLine + "Idade deve ser ao menos 18.", vm.Error);
            Assert.False(vm.IsValid);

            vm.Name = null;   // an unfilled field
            Assert.Equal("Nome é obrigatório.", vm["Name"]);

            vm.Name = "Bia";
            vm.Age = 18;
            Assert.Null(vm["Name"]);
            Assert.Null(vm.Error);
            Assert.True(vm.IsValid);
            Assert.Equal("", vm.AllErrors);
        }

        [Fact]
        public void UIErrorsMakeTheObjectInvalidUntilRemoved()
        {
            var vm = new PersonVM { Age = 10 };
            var first = new UIValidationError("txtIdade", "Idade", "formato");
            vm.AddUIValidationError(first);
            vm.AddUIValidationError(new UIValidationError("txtIdade", "Idade", "outro"));
            vm.AddUIValidationError(new UIValidationError("txtNome", "Nome", "x"));

            Assert.Equal(2, vm.UIValidationErrorCount);
            Assert.Equal("Idade deve ser ao menos 18." + Environment.NewLine + "Idade tem um valor inválido."
                + Environment.NewLine + "Nome tem um valor inválido.", vm.AllErrors);

            vm.Age = 20;
            vm.RemoveUIValidationError("txtNome", "Nome");
            Assert.False(vm.IsValid);
            Assert.Equal("Idade tem um valor inválido.", vm.AllErrors);

            vm.RemoveUIValidationError(first);
            Assert.True(vm.IsValid);
        }

        [Fact]
        public void CancelEditRestoresValuesAndDirtyFlags()
        {
            var vm = new PersonVM();
            vm.MarkDirty(false);
            vm.BeginEdit();
            Assert.True(vm.InEdition);

            vm.Name = "Carla";
            vm.Age = 5;
            vm.Modality = MineRex.Interactions.ModalityType.Global;
            vm.MarkChildChanged(true);
            Assert.True(vm.IsDirty);

            vm.CancelEdit();
            Assert.Equal("Ana", vm.Name);
            Assert.Equal(30, vm.Age);
            Assert.Equal(MineRex.Interactions.ModalityType.None, vm.Modality);
            Assert.False(vm.IsChildChanged, "IsChildChanged");
            Assert.False(vm.IsSelfDirty, "IsSelfDirty");
            Assert.False(vm.InEdition);
            Assert.Null(vm.OldProperties);
        }

        [Fact]
        public void ApplyEditRefusesAnInvalidObjectAndKeepsTheSession()
        {
            var vm = new PersonVM();
            vm.BeginEdit();
            vm.Name = "";

            Assert.Throws<LocalHandledException>(() => vm.ApplyEdit());
            Assert.True(vm.InEdition);
            Assert.NotNull(vm.OldProperties);

            vm.Name = "Davi";
            vm.ApplyEdit();
            Assert.False(vm.InEdition);
            Assert.Null(vm.OldProperties);
        }
    }
}
