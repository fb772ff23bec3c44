/*
 * Base for item panels whose Closing searches the panel's visual tree for the first EpItemSubPanel
 * and forwards Closing to it, so overrides should call base.Closing to keep that step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EmailParserUI.Tabs
{
    public abstract class EpItemPanel : UserControl
    {
        public virtual void Closing()
        {
            EpItemSubPanel sub_panel = GetChildOfType<EpItemSubPanel>(this);
            if (sub_panel != null)
            {
                sub_panel.Closing();
            }
        }

        public T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                // Tests each child before descending into it, so the result is the first match in
                // depth-first order; depObj itself is never tested, and a tree without a match
                // gives null.
                T result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
