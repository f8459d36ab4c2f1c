/*
 * View model for choosing where to scan. SelectedOption, set from the view, is mapped to Option
 * and SpecificOption, while RootPath holds a direct path. Setting RootPath or SelectedOption
 * raises StateChanged so listeners can react to the new choice. The constructor starts with Option
 * 2 and root "M:/Media" and fills Dirs with the drives a FileScanner reports.
 */
using FileScannerSmal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace YourNamespace
{
    public class ScanSettingsViewModel : INotifyPropertyChanged
    {
        public List<string> Dirs { get; set; } = new List<string>();

        private int _option;
        public int Option
        {
            get => _option;
            // Set only by the constructor and UpdateOptionState: 0 for "All drives", 2 for "Direct
            // path", and 1 for any other choice.
            private set
            {
                if (_option != value)
                {
                    _option = value;
                    OnPropertyChanged(nameof(Option));
                }
            }
        }

        private int _specificOption;
        public int SpecificOption
        {
            get => _specificOption;
            // Index of the chosen entry in Dirs, or -1 when the text is not in the list.
            private set
            {
                if (_specificOption != value)
                {
                    _specificOption = value;
                    OnPropertyChanged(nameof(SpecificOption));
                }
            }
        }

        private string _rootPath;
        public string RootPath
        {
            get => _rootPath;
            set
            {
                if (_rootPath != value)
                {
                    _rootPath = value;
                    OnPropertyChanged(nameof(RootPath));
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private string _selectedOption;
        public string SelectedOption
        {
            get => _selectedOption;
            set
            {
                if (_selectedOption != value)
                {
                    _selectedOption = value;
                    OnPropertyChanged(nameof(SelectedOption));
                    // Runs after PropertyChanged, so StateChanged fires once Option and
                    // SpecificOption already hold their new values.
                    UpdateOptionState();
                }
            }
        }

        public event EventHandler StateChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public ScanSettingsViewModel()
        {
            // Listeners cannot be attached yet, so the change events raised during construction
            // reach no one.
            Option = 2;
            RootPath = @"M:/Media";

            SelectPathCommand = new RelayCommand(o => { });
            // Not awaited; the scanner's task is already finished, so Dirs is filled before the
            // constructor returns. It is a plain List, so bound views are not told of changes.
            InitializeAsync();
        }

        private async Task InitializeAsync()
        {
            var fileScanner = new FileScanner();
            var drives = await fileScanner.ScanAllDrivesAsync();

            foreach (var drive in drives)
            {
                Dirs.Add(drive);
            }
        }

        public ICommand SelectPathCommand { get; set; }

        private void UpdateOptionState()
        {

            if (SelectedOption == "All drives")
            {
                Option = 0;
            }
            else if (SelectedOption == "Direct path")
            {
                Option = 2;
            }
            else
            {
                // Any text other than the two fixed labels is taken as a drive; a text at index 1
                // of Dirs gives Option 1 and SpecificOption 1. SpecificOption changes only in this
                // branch, so it keeps its old value after switching to the other options.
                Option = 1;
                SpecificOption = Dirs.IndexOf(SelectedOption);
            }

            // Raised even when Option did not change; choosing a second drive keeps Option 1 but
            // changes SpecificOption.
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // With CallerMemberName, a call from a property setter that omits the argument passes
            // that property's name; every call here passes nameof explicitly.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
