using System;
using DLReader.Presentation.Associations;
using Xunit;

namespace DLReader.Tests
{
    public class FileAssociationTests
    {
        // The registry work is done before the shell is told (shell32, absent under Mono).
        private static void IgnoringShellNotice(Action action)
        {
            Assert.Throws<DllNotFoundException>(action);
        }

        [Fact]
        public void RegisterMakesTheProgramTheDefaultAndUnregisterUndoesIt()
        {
            string extension = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var association = new FileAssociation(extension);
            FileAssociation.SupportedFileTypes = new[] { extension };

            IgnoringShellNotice(association.RegisterProgram);
            Assert.True(association.IsProgramRegistered);
            IgnoringShellNotice(association.Register);
            Assert.True(association.IsProgramInOpenWithDialog);
            Assert.True(association.IsDefaultProgram);

            IgnoringShellNotice(association.Unregister);
            Assert.False(association.IsDefaultProgram);
            Assert.False(association.IsProgramInOpenWithDialog);
            IgnoringShellNotice(association.UnregisterProgram);
            Assert.False(association.IsProgramRegistered);
        }
    }
}
