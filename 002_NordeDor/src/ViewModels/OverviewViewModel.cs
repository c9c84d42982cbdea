/*
 * Holds one Title string, "Test" at first, that sends change notification when set.
 */
using GalaSoft.MvvmLight;

namespace NordeDor.ViewModels
{
    internal class OverviewViewModel : ViewModelBase
    {
        public string Title
        {
            get { return _title; }
            set { Set(ref _title, value); }
        }
        private string _title = "Test";
    }
}
