/*
 * A plain data holder for one member ID card, bound from the UI: text fields, visibility flags,
 * front and back images, and commands to expand, share and flip the card.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// The class does not implement INotifyPropertyChanged, so bindings read each property when the
    /// binding context is set, and later assignments do not refresh the view.
    /// </summary>
    public class MemberIdCard
    {
        public String ClientName { get; set; }
        public String Name { get; set; }
        public String LastName { get; set; }
        public String Plan { get; set; }
        public String Deductible { get; set; }
        public String PolicyNumber { get; set; }
        public String PlanDescription { get; set; }
        public String MemberID { get; set; }
        public String Group { get; set; }
        public String Effective { get; set; }
        public String DateBirth { get; set; }
        public String Gender { get; set; }
        public bool IsVisibleTextVG { get; set; }
        public bool IsVisibleTextVGS { get; set; }
        public bool IsVisibleText { get; set; }
        public bool IsBackVisibleText { get; set; }
        public bool ImBeautiful { get; set; }
        public ImageSource IdCardImgFront { get; set; }
        public ImageSource IdCardImgBack { get; set; }
        public ICommand ExpandIdCard { get; set; }
        public ICommand ShareIdCard { get; set; }
        public ICommand FlipIdCard { get; set; }
        public bool IsVisible { get; set; }
    }
}
