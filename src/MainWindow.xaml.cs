/*
 * Runs a window over a user-chosen GCAM input folder. Picking the folder fills two sorted lists:
 * GCAM regions and the countries mapped to them. A selected country can be added as a new region
 * with id 33 by rewriting CSV files. The window also exports combined XML input for one region,
 * for a list of regions, or for a merged global technology database. Every CSV read goes through
 * GetPath, which first restores the working file from its "~" copy. Export depends on fields set
 * by the button handlers: _region or _xRegions must be set before the call, and _exportFileName is
 * read after it.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Xml.XPath;

namespace GcamDataManager
{

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Folders are relative to the selected input folder in _tbInputFolder, and every path in
        /// the window is built from that text box.
        /// </summary>
        const string _commonFolder = "inst/extdata/common";
        const string _emissionsFolder = "inst/extdata/emissions";
        const string _agluFolder = "inst/extdata/aglu";
        const string _energyFolder = "inst/extdata/energy";
        const string _xmlFolder = "xml";

        const string _isoRegFile = "iso_gcam_regID.csv";
        const string _gcamRegNameFile = "gcam_region_names.csv";

        const string _bioFracProdFile = "A_bio_frac_prod_R.csv";
        const string _soilTimeScaleFile = "A_soil_time_scale_R.csv";
        /// <summary>
        /// _emisRegionsFile and _energyRegionsFile have the same name but sit in different folders.
        /// UpdateRegionSpecificFile handles both through its "a_regions.csv" check.
        /// </summary>
        const string _emisRegionsFile = "A_regions.csv";
        const string _energyRegionsFile = "A_regions.csv";
        const string _subsecInterpFile = "A23.subsector_interp_R.csv";
        const string _offshoreWindFile = "offshore_wind_potential_scaler.csv";

        /// <summary>
        /// This file is only checked for existence before a country is added; nothing here reads
        /// it.
        /// </summary>
        const string _ieaEnergyBalanceFile = "IEA_EnergyBalances_2019.csv";

        /// <summary>
        /// The mode decides whether the output starts from the configured base input file or an
        /// empty scenario, what goes into world, and the output file name.
        /// </summary>
        enum ExportMode
        {
            SingleRegion,
            MultiRegion,
            GTB
        }

        /// <summary>
        /// Filled by LoadGcamRegionFile. It must be loaded before LoadISORegionFile, which looks up
        /// region names in it.
        /// </summary>
        private List<GcamRegionInfo> _gcamRegions = new List<GcamRegionInfo>();
        /// <summary>
        /// Region elements from the file chosen for a multi-region export. Each one's text is used
        /// as a region name.
        /// </summary>
        private IEnumerable<XElement> _xRegions;
        /// <summary>
        /// Path of the last file written by Export, shown to the user after each export.
        /// </summary>
        private string _exportFileName;
        /// <summary>
        /// Region or country name used by a single-region export, set by the export buttons just
        /// before calling Export.
        /// </summary>
        private string _region;
        
        public MainWindow()
        {
            InitializeComponent();
            // An empty property name sorts by the items themselves, so the lists are ordered
            // through the CompareTo methods of CountryInfo and GcamRegionInfo.
            this._lbIEACountry.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            this._lbGcamRegion.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        }

         private void ButtonFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog browserDlg = new System.Windows.Forms.FolderBrowserDialog();
                browserDlg.SelectedPath = _tbInputFolder.Text;
                if(browserDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                  _tbInputFolder.Text = browserDlg.SelectedPath;
                   _tbInputFolder.ToolTip = browserDlg.SelectedPath;
                   // The region list is loaded first because each country row looks up its region
                   // name in _gcamRegions.
                   LoadGcamRegionFile();
                   LoadISORegionFile();
                }
            }
            catch (Exception ex)
            {
                CommonControl.MyMessageBox.Show(ex);
            }
        }
       
        /// <summary>
        /// One row of iso_gcam_regID.csv, shown by Name in the country list and carried into the
        /// new-country and export steps.
        /// </summary>
        class CountryInfo : IComparable
        {
             public string Name { get; set; }
             public string GcamRegionId { get; set; }
             public string GcamRegionName { get; set; }

            /// <summary>
            /// Compares by Name only, which is the order the list's sort uses.
            /// </summary>
            public int CompareTo(object obj)
            {
                CountryInfo info = obj as CountryInfo;
                 return this.Name.CompareTo(info.Name);
            }

             public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// One row of gcam_region_names.csv, with the id and name kept as text.
        /// </summary>
        class GcamRegionInfo : IComparable
        {
            public string Name { get; set; }
            public string Id { get; set; }
            public int CompareTo(object obj)
            {
                GcamRegionInfo info = obj as GcamRegionInfo;
                return this.Name.CompareTo(info.Name);
            }
            public override string ToString()
            {
                return Name;
            }

        }

        /// <summary>
        /// Reads the "~" copy after GetPath has restored the working file, so the list shows the
        /// unmodified mapping.
        /// </summary>
        private void LoadISORegionFile()
        {
            var pathInfo = GetPath(_commonFolder, _isoRegFile);
            List<CountryInfo> list = new List<CountryInfo>();
            using (var reader = new StreamReader(pathInfo.origFilename))
            {
                while(!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (line.StartsWith("#") || line.StartsWith("iso")) continue;
                    string[] cells = line.Split(',');
                    // Rows whose second and third cells are equal are left out of the list.
                    if(cells[1] == cells[2])
                    {
                        continue;
                    }
                    string name = cells[1];
                    // A quoted name containing a comma is split across cells 1 and 2 and rejoined
                    // without the comma. For example, `"Korea` and ` Republic of"` become "Korea
                    // Republic of". ButtonNewCountry_Click uses the same rule so that names match.
                    if (name[0]  == '\"')
                    {
                        name = cells[1].Trim('\"') + cells[2].Trim('\"');
                    }
                    // The id is taken from the last cell because a quoted name adds an extra cell
                    // and shifts the columns.
                    string gcamRegionId = cells[cells.Length - 1];
                    // Throws NullReferenceException if the id is not in gcam_region_names.csv,
                    // because Find returns null.
                    string gcamRegionName = GetGcamRegionNameByGcamRegionId(gcamRegionId);
                    list.Add(new CountryInfo() { Name = name, GcamRegionId = gcamRegionId, GcamRegionName = gcamRegionName });
                }

            }
            this._lbIEACountry.ItemsSource = list;
        }
        private void LoadGcamRegionFile()
        {    
            // The list is replaced, not appended to, so picking a folder again does not duplicate
            // regions.
            var pathInfo = GetPath(_commonFolder, _gcamRegNameFile);
            _gcamRegions = new List<GcamRegionInfo>();
            using (var reader = new StreamReader(pathInfo.origFilename))
            {
                while(!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    // Skips comment lines and the header row that starts with "GCAM".
                    if (line.StartsWith("#") || line.StartsWith("GCAM")) continue;
                    string[] cells = line.Split(',');
                    GcamRegionInfo info = new GcamRegionInfo() { Id = cells[0], Name = cells[1] };
                    _gcamRegions.Add(info);
                }
            }
            _lbGcamRegion.ItemsSource = _gcamRegions;
        }

        /// <summary>
        /// Matches ids as exact strings. An unknown id gives null from Find, and reading Name then
        /// throws.
        /// </summary>
        private string GetGcamRegionNameByGcamRegionId(string id)
        {
            return _gcamRegions.Find(x => x.Id == id).Name;
        }
        private void Export(ExportMode exportMode)
        {
            // Reset first so a name from an earlier run is not kept while this run is in progress.
            _exportFileName = "none";
             // Regenerates configuration.xml on disk and returns it, with every component path
             // rebased onto the selected folder.
             XElement configXml = UpdateConfigFileBeforeRun();
            string xpath = "Files/Value[@name='xmlInputFileName']";
            XElement baseXml = configXml.XPathSelectElement(xpath);

            // Non-GTB exports start from the configured base input file, and a new world element
            // is appended in either mode.
            XElement outputXml = exportMode == ExportMode.GTB ? new XElement("scenario") : XElement.Load(baseXml.Value);
            XElement world = new XElement("world");
            outputXml.Add(world);


            if (exportMode == ExportMode.GTB)
            {

                XElement gtbXml = ExportGTB();

                world.Add(gtbXml);
            }
            else
            {
                 // Each child of ScenarioComponents holds a component file path. Paths that do not
                 // exist are skipped without any message.
                 xpath = "//ScenarioComponents";
                var scenarioComponents = configXml.XPathSelectElement(xpath);
                foreach (XElement node in scenarioComponents.Elements())
                {
                  string file = node.Value;
                  if (File.Exists(file))
                  {
                      XElement root = XElement.Load(file);
                      // Every region is looked up in every component, so one component file adds
                      // to all of the listed regions.
                      if (exportMode == ExportMode.MultiRegion)
                      {
                          foreach (XElement regionXml in _xRegions)
                          {
                              ExportRegion(world, root, regionXml.Value);
                          }
                      }
                      else
                      {
                          ExportRegion(world, root, this._region);
                      }
                  }
              }
            }
           
            // The combined tree is written to input_combined_pre.xml in the input folder and
            // loaded by Common.InputXmlMgr. The result of Consolidate is what gets saved. The
            // temporary file is not deleted here.
            string tmpFileName = Path.Combine(_tbInputFolder.Text, "input_combined_pre.xml");
            outputXml.Save(tmpFileName);
            var mergedXml = new Common.InputXmlMgr(tmpFileName, "", null).Consolidate();
            
            if (exportMode == ExportMode.GTB)
            {
                _exportFileName = Path.Combine(_tbInputFolder.Text,"global_tech_db.xml");
            }
            else if (exportMode == ExportMode.SingleRegion)
            {
                // For example, with _region "Mexico" the file saved is <folder>\input_Mexico.xml.
                _exportFileName = Path.Combine(_tbInputFolder.Text, "input_" + _region + ".xml");
            }
            else
            {
                _exportFileName = Path.Combine(_tbInputFolder.Text, "input_regions.xml");
            }
            mergedXml.Save(_exportFileName);
        }
            
        /*
        Merges the global-technology-database sections of all xml files in the xml folder into one,
        adding only the locations, technologies, periods and values that are not already present.
        */        
        private XElement ExportGTB()
        {
            // Only the global-technology-database under world in each file is read. Files without
            // it are skipped.
            string xpath = "world/global-technology-database";
            XElement gtbXml = new XElement("global-technology-database");
            // Files are visited in the order FileIterator yields them. At every level, the first
            // file to supply an entry wins and later duplicates are dropped.
            foreach (string file in Common.StandardUtil.FileIterator(Path.Combine(_tbInputFolder.Text, _xmlFolder), ".xml"))
            {
                XElement fileXml = XElement.Load(file);
                XElement node = fileXml.XPathSelectElement(xpath);
                if (node != null)
                {
                    foreach (var locationInfo in node.Elements())
                    {
                        string sectorName = locationInfo.Attribute("sector-name").Value;
                        string subsectorName = locationInfo.Attribute("subsector-name").Value;
                        // A location-info is identified by its sector-name and subsector-name
                        // pair.
                        string xpath2 = $"location-info[@sector-name='{sectorName}' and @subsector-name='{subsectorName}']";
                        var existingLocationInfo = gtbXml.XPathSelectElement(xpath2);
                        if (existingLocationInfo == null)
                        {
                            // LINQ to XML clones an element that already has a parent when it is
                            // added elsewhere, so the loaded source file is left unchanged.
                            gtbXml.Add(locationInfo);
                        }
                        else
                        {
                            // Called with null, GetTechXPath gives the path used here to list the
                            // technologies of a location. Called with a name, it gives the path
                            // used to find one match.
                            xpath2 = Common.InputXmlMgr.GetTechXPath(null);
                            foreach (var tech in locationInfo.XPathSelectElements(xpath2))
                            {
                                xpath2 = Common.InputXmlMgr.GetTechXPath(tech.Attribute("name").Value);
                                var existingTech = existingLocationInfo.XPathSelectElement(xpath2);
                                if (existingTech == null)
                                {
                                    existingLocationInfo.Add(tech);
                                }
                                else
                                {
                                    foreach (var period in tech.Elements("period"))
                                    {
                                        var year = period.Attribute("year").Value;
                                        // Periods are matched by their year attribute only.
                                        xpath2 = $"period[@year='{year}']";
                                        var existingPeriod = existingTech.XPathSelectElement(xpath2);
                                        if (existingPeriod == null)
                                        {
                                            existingTech.Add(period);
                                        }
                                        else
                                        {
                                            foreach (var periodValue in period.Elements())
                                            {
                                                // Values are matched by element name only, and
                                                // Element returns the first one. For example, an
                                                // existing period holding share-weight 1 keeps it
                                                // when a later file brings share-weight 0 and an
                                                // efficiency: only the efficiency is added.
                                                var existingValue = existingPeriod.Element(periodValue.Name);
                                                if (existingValue == null)
                                                {
                                                    existingPeriod.Add(periodValue);
                                                }
                                                   
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                }
            }
            return gtbXml;
        }

        /// <summary>
        /// Finds or creates the named region under world and appends to it the children of that
        /// region in rootXml. Nothing is added if rootXml lacks the region.
        /// </summary>
        private static void ExportRegion(XElement world, XElement rootXml, string regionName)
        {
            // The path starts with //, so it searches the whole tree world belongs to. Repeated
            // calls for one name, across component files, fill the same region element.
            string xpath = $"//region[@name={XPathLiteral(regionName)}]";
            XElement regionXml = world.XPathSelectElement(xpath);
            if (regionXml == null)
            {
                regionXml = new XElement("region", new XAttribute("name", regionName));
                world.Add(regionXml);
            }
            XElement rootRegionXml = rootXml.XPathSelectElement(xpath);
            if (rootRegionXml != null)
            {
                // Children are appended without checking for duplicates, and they are cloned
                // because they still belong to rootXml.
                regionXml.Add(rootRegionXml.Elements());
            }
        }

        // Quotes a name for an XPath expression, so a name such as "Cote d'Ivoire" is found too.
        private static string XPathLiteral(string value)
        {
            // A name with no apostrophe uses single quotes. A name with an apostrophe but no
            // double quote uses double quotes.
            if (!value.Contains("'")) return $"'{value}'";
            if (!value.Contains("\"")) return $"\"{value}\"";
            // With both quote kinds, the text is split at each apostrophe. For example, a'b"c
            // becomes concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
        /*
        Makes configuration.xml from _configuration.xml in the input folder, rewriting
        the xml paths to point into the folder the user selected
        */
        private XElement UpdateConfigFileBeforeRun()
        {
             string commonConfigFilePath = Path.Combine(_tbInputFolder.Text, "_configuration.xml");
            if (!File.Exists(commonConfigFilePath))
            {
                // Export stops here with this message if the folder has no _configuration.xml.
                throw new ApplicationException($"Unable to find {commonConfigFilePath}" );
            }
            XElement configXml = XElement.Load(commonConfigFilePath);
            string xpath = "//ScenarioComponents";
            var scenarioComponents = configXml.XPathSelectElement(xpath);
            foreach (XElement node in scenarioComponents.Elements())
            {
                string value = node.Value;
                // Keeps the text after the first "xml/", or the whole path if it has none, and
                // rebases it on the selected folder. For example, "../output/xml/land.xml" becomes
                // "<folder>\xml\land.xml".
                int i = value.IndexOf("xml/");
                value = value.Substring(i < 0 ? 0 : i + 4);
                node.Value = Path.Combine(_tbInputFolder.Text, _xmlFolder, value);
            }
            // The base input file path gets the same "xml/" rebasing as the components. Export
            // later loads it from this value.
            xpath = "//Files/Value[@name='xmlInputFileName']";
            var inputFileNode = configXml.XPathSelectElement(xpath);
            string inputFileName = inputFileNode.Value;
            int index = inputFileName.IndexOf("xml/");
            inputFileName = inputFileName.Substring(index < 0 ? 0 : index + 4);
            inputFileNode.Value = Path.Combine(_tbInputFolder.Text, _xmlFolder, inputFileName);

            string configFilePath = Path.Combine(_tbInputFolder.Text, "configuration.xml");
            // The result is written to configuration.xml and read back, so the returned tree is
            // exactly what is on disk.
            configXml.Save(configFilePath);
            return XElement.Load(configFilePath);
        }

        private void ButtonNewCountry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected country must have an IEA energy balance file in the energy folder
                // before any file is changed.
                if (!File.Exists(Path.Combine(_tbInputFolder.Text, _energyFolder, _ieaEnergyBalanceFile)))
                {
                    throw new ApplicationException("IEA_EnergyBalances_2019.csv does not exists.");
                }

                CountryInfo info = this._lbIEACountry.SelectedItem as CountryInfo;
                if (info == null)
                {
                    throw new ApplicationException("Select a country.");
                }
              
               /*
               The steps to ingesting a new country are fairly straightforward:
               1) Create geographic mapping for new country in a 'copy' of iso_gcam_regID.csv
               2) Create GCAM region mapping for new country in a 'copy' of gcam_region_names.csv
               3) Update other GCAM ID specific data to be for new country
               The active files are restored from their copies first, so no cleanup is necessary.
               */
                var pathInfo = GetPath(_commonFolder, _isoRegFile);
                // The working mapping is rebuilt from the "~" copy line by line. Only the selected
                // country's line changes, and every other line is written back as read.
                using (var reader = new StreamReader(pathInfo.origFilename))
                {
                    using (var writer = new StreamWriter(pathInfo.filename))
                    {
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            string[] cells = line.Split(',');

                            // Lines with fewer than three cells are copied without a name check.
                            if (cells.Length > 2)
                            {
                                string name = cells[1];
                                // The same quoted-name rejoining as LoadISORegionFile, so the name
                                // compares equal to CountryInfo.Name.
                                if (name[0] == '\"')
                                {
                                    name = cells[1].Trim('\"') + cells[2].Trim('\"');
                                }
                                if (name == info.Name)
                                {
                                    string regionId = cells[cells.Length - 1];
                                    // The country's region id text in that line is replaced with
                                    // 33. This moves the country into the new region.
                                    line = line.Replace(regionId, "33");
                                }
                            }

                            writer.WriteLine(line);
                        }
                    }
                }

                // GetPath restores gcam_region_names.csv from its copy before the append. Adding
                // countries one after another therefore leaves a single region 33 row, for the
                // latest country.
                pathInfo = GetPath(_commonFolder, _gcamRegNameFile);
                using (var writer = File.AppendText(pathInfo.filename))
                {
                    writer.WriteLine("33," + info.Name);
                }

                // Each call appends one row for region 33 to a file restored from its copy. A file
                // with no row for the country's region throws, and files updated before it stay
                // changed.
                UpdateRegionSpecificFile(_agluFolder, _bioFracProdFile, info);
                UpdateRegionSpecificFile(_agluFolder, _soilTimeScaleFile, info);
                UpdateRegionSpecificFile(_emissionsFolder, _emisRegionsFile, info);
                UpdateRegionSpecificFile(_energyFolder, _subsecInterpFile, info);
                UpdateRegionSpecificFile(_energyFolder, _energyRegionsFile, info);
                UpdateRegionSpecificFile(_energyFolder, _offshoreWindFile, info);

                // The lists on screen are not reloaded, so the new region shows only after the
                // folder is picked again.
                MessageBox.Show("Done");
            }
            catch (Exception ex)
            {
                CommonControl.MyMessageBox.Show(ex);
            }
        }

        /*
        *   UpdateRegionSpecificFile restores the file from its copy and appends a duplicate of the first row
        *   of the country's region, with the first column set to the new region.
        */
        private void UpdateRegionSpecificFile(string folder, string file, CountryInfo info)
        {
            var pathInfo = GetPath(folder, file);
            bool done = false;

            using (var reader = new StreamReader(pathInfo.origFilename))
            {
                while (!reader.EndOfStream)
                {
                     var line = reader.ReadLine();
                     var cells = line.Split(',');
                     // The first column may hold the region id or the region name, so both are
                     // tried.
                     if (cells[0] == info.GcamRegionId || cells[0] == info.GcamRegionName)
                    {
                        // Both A_regions.csv files also get the country's name in their second
                        // column.
                        if (file.ToLower() == "a_regions.csv")
                        {
                            cells[1] = info.Name;
                        }
                        // For example, with GcamRegionId "12", the row "12,0.5,x" is appended as
                        // "33,0.5,x". A row keyed by the region name is keyed by the country name
                        // instead.
                        if (cells[0] == info.GcamRegionId)
                        {
                            cells[0] = "33";
                        }
                        else
                        {
                            cells[0] = info.Name;
                        }
                        // Cells are rejoined with commas, so quoted cells that were split come
                        // back as they were.
                        string newLine = cells[0];
                        for (int i = 1; i < cells.Length; i++)
                        {
                            newLine = newLine + "," + cells[i];
                        }
                        using (var writer = File.AppendText(pathInfo.filename))
                        {
                            writer.WriteLine(newLine);
                        }
            
                        done = true;
                        // Only the first matching row is copied.
                        break;
                    }
                }
            }
            if (!done)
            {
                throw new ApplicationException("Failed to update " + pathInfo.filename);
            }
        }
 
        /// <summary>
        /// Keeps a pristine copy of each data file beside it, named with a leading "~". The copy is
        /// made from the working file only the first time, and every call then overwrites the
        /// working file from that copy. Any earlier edit to the working file is discarded,
        /// including when the lists are loaded on folder selection. Returns the working path as
        /// filename and the copy's path as origFilename, so callers read from the copy and write to
        /// the working file.
        /// </summary>
        private (string filename, string origFilename) GetPath(string folder, string file)
        {
            string fileName = Path.Combine(_tbInputFolder.Text, folder, file);
            string origFilename = Path.Combine(_tbInputFolder.Text, folder, "~" + file);
            // The copy is made only once, so it keeps the file's contents as they were when
            // GetPath first saw it.
            if (!File.Exists(origFilename))
            {
                 File.Copy(fileName, origFilename);
            }
            // The working file is overwritten every time, which undoes any previous edit before
            // the caller works on it.
            File.Copy(origFilename, fileName, true);
            return (fileName, origFilename);
        }

        private void ButtonExportCountry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonControl.WaitCursorHelper.Set();
                // With no country selected, info is null and reading Name throws. The message box
                // then shows the error.
                CountryInfo info = this._lbIEACountry.SelectedItem as CountryInfo;
                // The country name is used as the region name. This matches the region row that
                // ButtonNewCountry_Click adds for a country.
                _region = info.Name;
                Export(ExportMode.SingleRegion);     
                CommonControl.MyMessageBox.Show("Exported " + _exportFileName, MessageBoxButton.OK, this);
            }
            catch (Exception ex)
            {
                CommonControl.MyMessageBox.Show(ex);
            }
            finally
            {
                CommonControl.WaitCursorHelper.Reset();
            }

        }

        private void ButtonExportRegion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonControl.WaitCursorHelper.Set();
                // The same single-region export, but the name comes from the GCAM region list.
                GcamRegionInfo info = this._lbGcamRegion.SelectedItem as GcamRegionInfo;
                _region = info.Name;
                Export(ExportMode.SingleRegion);
                CommonControl.MyMessageBox.Show("Exported " + _exportFileName, MessageBoxButton.OK, this);
            }
            catch (Exception ex)
            {
                CommonControl.MyMessageBox.Show(ex);
            }
            finally
            {
                CommonControl.WaitCursorHelper.Reset();
            }

        }

        private void ButtonExportMultiRegion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                 // The chosen file only supplies the names of the regions to export, one per
                 // region element.
                 OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.CurrentDirectory;
                dlg.Filter = "Xml Files(*.xml)|*.xml";
                bool? result = dlg.ShowDialog(Application.Current.MainWindow);
                if (result == true)
                {
                     // The wait cursor is set only after a file is chosen. The finally block
                     // resets it either way.
                     CommonControl.WaitCursorHelper.Set();
                     XElement rootXml = XElement.Load(dlg.FileName);
                    // Elements is evaluated when Export iterates it, over the tree already loaded
                    // here.
                    _xRegions = rootXml.Elements("region");
                    Export(ExportMode.MultiRegion);
                    CommonControl.MyMessageBox.Show("Exported " + this._exportFileName, MessageBoxButton.OK, this);
                }
            }
            catch (Exception ex)
            {
                CommonControl.MyMessageBox.Show(ex);
            }
            finally
            {
                CommonControl.WaitCursorHelper.Reset();
            }
        }

        private void ButtonExportGTB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonControl.WaitCursorHelper.Set();
                // A GTB export needs no selection. It reads every XML file in the xml folder.
                Export(ExportMode.GTB);
                CommonControl.MyMessageBox.Show("Exported " + this._exportFileName, MessageBoxButton.OK, this);
            }
            catch (Exception ex)
            {
                CommonControl.MyMessageBox.Show(ex);
            }
            finally
            {
                CommonControl.WaitCursorHelper.Reset();
            }
        }
    }
}
