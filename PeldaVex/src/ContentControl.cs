/*
 * A templated page whose Content property holds one visual element. Without a ControlTemplate that
 * element becomes the page's only internal child. With a template, the element is not added as a
 * child; it only receives the page's binding context, both when Content changes and when the
 * page's binding context changes.
 */
using Xamarin.Forms;

namespace PeldaVex
{
  [ContentProperty(nameof(Content))]
  public class ContentControl : TemplatedPage
  {

    /// <summary>
    /// Setting Content runs OnContentChanged with the old and new values.
    /// </summary>
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(
      nameof(Content),
      typeof(VisualElement),
      typeof(ContentControl),
      propertyChanged: OnContentChanged);
    

    public VisualElement Content
    {
      get => (VisualElement)GetValue(ContentProperty);
      set => SetValue(ContentProperty, value);
    }

    protected override void OnBindingContextChanged()
    {
      base.OnBindingContextChanged();
      var content = this.Content;
      var controlTemplate = this.ControlTemplate;

      if (content != null && controlTemplate != null)
      {
        SetInheritedBindingContext(content, BindingContext);
      }
    }

    public static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var page = (ContentControl)bindable;
      var contentElement = (Element)newValue;

      if (page.ControlTemplate == null)
      {
        // Removes from the end until the list is empty, so every earlier child is dropped before
        // the new one is added.
        while (page.InternalChildren.Count > 0)
        {
          page.InternalChildren.RemoveAt(page.InternalChildren.Count - 1);
        }

        if (newValue != null)
        {
          page.InternalChildren.Add(contentElement);
        }
      }
      else if (contentElement != null)
      {
        SetInheritedBindingContext(contentElement, bindable.BindingContext);
      }
    }
  }
}
