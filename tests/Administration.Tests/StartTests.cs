/*
 * Checks that configured text values load and that MainForm builds one download row for each
 * Printer element of Printers.xml.
 */
using Administration;
using Administration.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Administration.Tests
{
    public class StartTests : AppBaseTest
    {
        [Fact]
        public void LanguageFieldsHoldTheirConfigValues()
        {
            Assert.Equal("Installed", helper.language.SuccessfulInstallation);
            Assert.Equal("An error occurred: {0}", helper.language.ErrorMsg3);
            Assert.Equal("Account", NorviTra.SignIn.language._Account);
            // A key absent from the configuration reads as an empty string.
            Assert.Equal("", XML.XmlOperatee.ReadConfig("NoSuchKey"));
        }

        [Fact]
        public void MainFormHoldsOneRowPerModelOfThePrintersFile()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + "Printers.xml");
            List<string> models = new List<string>();
            // Models are taken from the Printer children of the root element in document order.
            // Assert.Equal on the two lists therefore also checks that the rows follow that order.
            foreach (XmlElement printer in doc.DocumentElement.SelectNodes("Printer"))
                models.Add(printer.GetAttribute("Model"));

            using (MainForm form = new MainForm())
            {
                List<string> rows = new List<string>();
                Collect(form, rows);
                Assert.Equal(models, rows);
            }
        }

        /// <summary>
        /// Walks the control tree depth-first and takes each row's Model without descending into
        /// the row.
        /// </summary>
        private static void Collect(Control parent, List<string> rows)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is PrinterManagement_Download row)
                    rows.Add(row.Model);
                else
                    Collect(control, rows);
            }
        }
    }
}
