// Stand-in for the gong-wpf-dragdrop library, which no registry serves here: the attached
// properties IsDragSource and IsDropTarget. A drag carries the selected items under the data
// format "GongSolutions.Wpf.DragDrop"; dropping them on the list they came from moves them
// within its bound collection.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        public const string DataFormat = "GongSolutions.Wpf.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        private static Point? dragStart;

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting the property back to false leaves the handlers hooked here. The library
            // unhooks them.
            if (d is ItemsControl control && (bool)e.NewValue)
            {
                control.PreviewMouseLeftButtonDown += (s, args) =>
                    dragStart = ItemAt(control, args.OriginalSource) != null ? args.GetPosition(control) : (Point?)null;
                control.PreviewMouseMove += OnPreviewMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ItemsControl control && (bool)e.NewValue)
            {
                control.AllowDrop = true;
                control.Drop += OnDrop;
            }
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var control = (ItemsControl)sender;
            if (dragStart == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(control) - dragStart.Value;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            dragStart = null;
            IList items = control is ListBox listBox ? new ArrayList(listBox.SelectedItems) : new ArrayList();
            if (items.Count > 0)
            {
                System.Windows.DragDrop.DoDragDrop(control, new DataObject(DataFormat, items), DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var control = (ItemsControl)sender;
            if (!(control.ItemsSource is IList list) || !(e.Data.GetData(DataFormat) is IEnumerable dragged))
            {
                return;
            }
            List<object> items = dragged.Cast<object>().ToList();
            // Items are only moved within the list they came from. The library's default drop
            // handler also inserts items dragged from another list.
            if (items.Count == 0 || items.Any(item => !list.Contains(item)))
            {
                return;
            }
            object target = ItemAt(control, e.OriginalSource);
            int index = target == null ? list.Count - 1 : list.IndexOf(target);
            MethodInfoMove move = new MethodInfoMove(list);
            foreach (object item in items)
            {
                move.To(item, index);
            }
            e.Handled = true;
        }

        private static object ItemAt(ItemsControl control, object source)
        {
            var element = source as DependencyObject;
            while (element != null && element != control)
            {
                object item = control.ItemContainerGenerator.ItemFromContainer(element);
                if (item != DependencyProperty.UnsetValue)
                {
                    return item;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>Moves an item of a list, with ObservableCollection's Move where the list has one.</summary>
        private class MethodInfoMove
        {
            private readonly IList list;
            private readonly System.Reflection.MethodInfo move;

            public MethodInfoMove(IList list)
            {
                this.list = list;
                this.move = list.GetType().GetMethod("Move", new[] { typeof(int), typeof(int) });
            }

            public void To(object item, int index)
            {
                int from = this.list.IndexOf(item);
                if (from == index)
                {
                    return;
                }
                if (this.move != null)
                {
                    this.move.Invoke(this.list, new object[] { from, index });
                }
                else
                {
                    this.list.RemoveAt(from);
                    this.list.Insert(index, item);
                }
            }
        }
    }
}
