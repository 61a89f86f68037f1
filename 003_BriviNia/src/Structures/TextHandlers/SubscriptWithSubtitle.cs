using System;
using System.Collections.Generic;

namespace BriviNia.Structures.TextHandlers
{
   /// <summary>
   /// Основной класс трансформации строки
   /// </summary>
   public class SubscriptSubtitle
   {
      /// <summary>
      /// Коллекция текстовых компонент с установленным индексом
      /// </summary>
      private List<TextEntity> _texts;
      public List<TextEntity> Texts
      {
         get { return _texts; }
         set { _texts = value; }
      }
      public SubscriptSubtitle()
      {
         _texts = new List<TextEntity>();
      }
   }

   /// <summary>
   /// Класс текстовой компоненты
   /// </summary>
   public class TextEntity
   {
      /// <summary>
      /// Флаг подстрочного символа
      /// </summary>
      private bool _isSubscript;
      /// <summary>
      /// Текст
      /// </summary>
      private String _text;

      public bool IsSubscript
      {
         get { return _isSubscript; }
         set { _isSubscript = value; }
      }

      public String Text
      {
         get { return _text; }
         set { _text = value; }
      }
      public TextEntity(String text, bool isSubscript)
      {
         _text = text;
         _isSubscript = isSubscript;
      }
   }
}
