/*
 * UserControl that exposes Text, Value and Maximum as dependency properties so they can be bound
 * in XAML. It also gives access to the inner ProgressBar through pbar, and CancelClick passes
 * clicks on to the Cancel_Click event.
 */
using System;

using System.Windows;
using System.Windows.Controls;


namespace Days.JalveRio
{
    /// <summary>
    /// LrdProgressBar.xaml에 대한 상호 작용 논리입니다.
    /// </summary>
    public partial class LrdProgressBar : UserControl
    {
        public LrdProgressBar()
        {
            InitializeComponent();
        }

				public System.Windows.Controls.ProgressBar pbar
				{
					get { return Progress; }
				}

				/// <summary>
				/// Raises Cancel_Click with the original sender and arguments; with no subscriber
				/// the click does nothing.
				/// </summary>
				protected void CancelClick( object sender, RoutedEventArgs e )
				{
					if( Cancel_Click != null )
						Cancel_Click( sender, e );
				}

				/// <summary>
				/// No metadata is given, so Text starts as null and Value and Maximum start as 0.0
				/// until set or bound.
				/// </summary>
				public static readonly DependencyProperty TextProperty = DependencyProperty.Register( "Text", typeof( string ), typeof( LrdProgressBar ) );
				public static readonly DependencyProperty ValueProperty = DependencyProperty.Register( "Value", typeof( double ), typeof( LrdProgressBar ) );
				public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register( "Maximum", typeof( double ), typeof( LrdProgressBar ) );
				public event RoutedEventHandler Cancel_Click;

				public string Text
				{
					set { SetValue( TextProperty, value ); }
					get { return (string)GetValue( TextProperty ); }
				}
				public double Value
				{
					set { SetValue( ValueProperty, value ); }
					get { return (double)GetValue( ValueProperty ); }
				}
				public double Maximum
				{
					set { SetValue( MaximumProperty, value ); }
					get { return (double)GetValue( MaximumProperty ); }
				}
    }
}
