/*
 * Page code-behind that loads its XAML layout, then binds a view model constructed with this page.
 */
namespace ObteRio
{ 
	public partial class MedicalNotificationView : RalsavoContentPage
	{
        public MedicalNotificationView()
        {
            InitializeComponent();
            BindingContext = new MedicalNotificationViewModel(this);
        }
	}
}
