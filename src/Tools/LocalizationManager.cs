namespace Nemesis.UI.Tools
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Collections;
	using System.Collections.Generic;

	using System.ComponentModel;
	using System.Reflection;

	using System.Windows.Forms;

	using Nemesis.Diagnostics;
	using Nemesis.UI.Controls;
	using Nemesis.UI.Forms;

	/// <summary>
	/// Представляет менеджер локализации приложения.
	/// </summary>
	public static class LocalizationManager
	{
	    private static readonly Localization localization; 

		static LocalizationManager()
		{
			localization = new Localization();
		}

		#region Локализация

		/// <summary>
		/// Текущий язык локализации.
		/// </summary>
		/// <remarks>
		/// Если указанный язык локализации не был загружен посредством методов LocalizationManager.LoadLocalization(), перечень локализуемых строк будет пуст, однако, код текущего языка будет записан.
		/// </remarks>
		public static string CurrentLanguage
		{
			// Null until a language has been set, because CurrentLanguage starts as null and the
			// static constructor does not set it.
			get { return localization.CurrentLanguage != null ? localization.CurrentLanguage.Name : null; }
			set
			{
				// GetLanguage creates an empty Language when the name is unknown. Setting a
				// language that was never loaded therefore adds it to Languages, and it then
				// appears in LoadedLanguages.
				LocalizationManager.Language language = localization.Languages.GetLanguage(value);
				// Names are matched case-insensitively, so "en" after "EN" finds the same object
				// and raises no event. Only a real switch notifies subscribers.
				if (language != localization.CurrentLanguage)
				{
					localization.CurrentLanguage = language;
					// The event is static, so the sender is null. Handlers are expected to reapply
					// ApplyLocalization to open windows themselves.
					if (LanguageChanged != null)
						LanguageChanged(null, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Возвращает список всех языков локализации, для которых загружена хотя бы одна строка локализации.
		/// </summary>
		public static string[] LoadedLanguages
		{
			get
			{
				// The array is sized from Count and then filled by enumeration. This relies on
				// Languages not changing while it is read. The order follows the Hashtable and is
				// not sorted.
				string[] languages = new string[localization.Languages.Count];
				int i = 0;
				foreach (LocalizationManager.Language language in localization.Languages)
				{
					languages[i] = language.Name;
					i++;
				}
				return languages;
			}
		}

		/// <summary>
		/// Событие, возникающее при изменении языка локализации.
		/// </summary>
		public static event EventHandler LanguageChanged;

		/// <summary>
		/// Возвращает читаемое имя языка.
		/// </summary>
		/// <param name="languageID">Идентификатор языка.</param>
		/// <returns>Читаемое имя языка.</returns>
		public static string GetLanguageName(string languageID)
		{
			// Codes are compared in upper case, so "ru" and "Ru" both map to the readable name.
			// Any other code is returned unchanged.
			switch (languageID.ToUpper())
			{
				case "RU":
					return "Русский";
				case "EN":
					return "English";
				case "RO":
					return "Român";
				default:
					return languageID;
			}
		}

		/// <summary>
		/// Загружает настройки локализации из файла.
		/// </summary>
		/// <param name="filePath">Файл локализации.</param>
		public static void LoadLocalization(string filePath)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				xmlDoc.XmlResolver = null;
				// Load failures of any kind are logged and swallowed. Entries added before a
				// failure stay in place, so a broken file can leave a partially merged language.
				xmlDoc.Load(filePath);

				// Внутренняя загрузка настроек локализации
				LoadLocalizationInternal(xmlDoc);
			}
			catch (Exception ex)
			{
				// Callers get no exception, so the log is the only trace of a failed load.
				Logger.Error("Ошибка загрузки файла локализации (" + filePath + ")", ex);
			}
		}

		/// <summary>
		/// Загружает настройки локализации из потока.
		/// </summary>
		/// <param name="stream">Поток, содержащий файл локализации.</param>
		public static void LoadLocalization(Stream stream)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				// The stream is read from its current position and is not closed here. The caller
				// still owns it.
				xmlDoc.Load(stream);

				// Внутренняя загрузка настроек локализации
				LoadLocalizationInternal(xmlDoc);
			}
			catch (Exception ex)
			{
				Logger.Error("Ошибка загрузки файла локализации из потока", ex);
			}
		}

		/// <summary>
		/// Загружает настройки локализации из узла XML.
		/// </summary>
		/// <param name="xmlNode">Узел, содержащий файл локализации.</param>
		public static void LoadLocalization(XmlNode xmlNode)
		{
			try
			{
				// Внутренняя загрузка настроек локализации
				LoadLocalizationInternal(xmlNode);
			}
			catch (Exception ex)
			{
				Logger.Error("Ошибка загрузки файла локализации из XML-узла", ex);
			}
		}

		/// <summary>
		/// Обрабатывает указанную строку: если она заключена в фигурные скобки, то считается, что эта строка подлежит замене, в
		/// остальных случаях строка возвращается неизмененной.
		/// </summary>
		/// <param name="source">Строка, которую следует обработать.</param>
		/// <returns>Строка, полученная в результате обработки.</returns>
		public static string AutoTranslateString(string source)
		{
			// Only a string wrapped in braces is treated as a key. For example, "{Save}" looks up
			// the key "Save", and "{}" looks up the empty key. Null and unbraced text are returned
			// as is.
			if (source != null && source.StartsWith("{") && source.EndsWith("}"))
				return GetLocalizedString(source.Substring(1, source.Length - 2));
			else
				return source;
		}

		/// <summary>
		/// Возвращает локализованную строку по указанному имени строки.
		/// </summary>
		/// <param name="stringName">Имя локализуемой строки.</param>
		/// <returns>Локализованную строку.</returns>
		public static string GetLocalizedString(string stringName)
		{
			// The key doubles as the fallback, so a missing translation shows the key itself.
			return GetLocalizedString(stringName, stringName);
		}

		/// <summary>
		/// Возвращает локализованную строку по указанному имени строки.
		/// </summary>
		/// <param name="stringName">Имя локализуемой строки.</param>
		/// <param name="defaultValue">Значение по умолчанию.</param>
		/// <returns>Локализованную строку.</returns>
		public static string GetLocalizedString(string stringName, string defaultValue)
		{
            // Before any language is chosen, every lookup returns the default.
            if (localization.CurrentLanguage != null)
			{
				// The lookup ignores case, so "OK" and "ok" are the same key. A missing key yields
				// null from the Hashtable, not an exception.
				LocalizationManager.StringLocalization stringLocalization = localization.CurrentLanguage.Strings[stringName];
				if (stringLocalization != null)
					return stringLocalization.Value;
			}
			return defaultValue;
		}

		/// <summary>
		/// Накладывает локализацию на указанный элемент управления.
		/// </summary>
		/// <param name="control">Элемент управления.</param>
		/// <returns>Элемент управления.</returns>
		public static Control ApplyLocalization(Control control)
		{
			if (localization.CurrentLanguage != null)
				ApplyLocalization(localization.CurrentLanguage, control, control.GetType().FullName);

			return control;
		}

		#endregion Локализация

		#region Генерация локализации

		/// <summary>
		/// Режим генерации локализации. Данный режим выключен для всех потоков, кроме того, в котором выполняется процедура генерации локализации.
		/// </summary>
		[ThreadStatic]
		private static bool generationMode = false;

		/// <summary>
		/// Возвращает значение, указывающее, выполняется ли в текущем потоке генерация локализации.
		/// </summary>
		public static bool GenerationMode
		{
			// The backing field is ThreadStatic, so other UI threads see false while a template is
			// being generated.
			get { return generationMode; }
		}

		/// <summary>
		/// Генерирует файл локализации.
		/// </summary>
		/// <param name="stream">Поток файла, в котором следует сохранить результат.</param>
		/// <param name="controls">Наложить локализацию на указанные элементы управления и сгенерировать конечный файл локализации.</param>
		public static void GenerateLocalization(Stream stream, params Control[] controls)
		{
			// Set before any control is touched, so controls that check GenerationMode during the
			// walk see it.
			generationMode = true;

			try
			{
				// Генерация локализации
				LocalizationManager.Localization localization = new Localization();
                LocalizationManager.Language language;

				// The static field is named explicitly because a local with the same name shadows
				// it above.
				foreach (LocalizationManager.Language oldLang in LocalizationManager.localization.Languages)
				{
                    // Each loaded language gets a matching entry in the new template. The language
                    // is applied to the controls first, and the walk then reads the translated
                    // values back, so existing translations are kept and untranslated captions
                    // keep their designer text.
                    language = localization.Languages.GetLanguage(oldLang.Name);
                    foreach (Control control in controls)
                    {
                        // Controls are reused across languages, so each pass overwrites the
                        // captions set by the previous one.
                        LocalizationManager.ApplyLocalization(oldLang, control, control.GetType().FullName);
                        GenerateLocalizationInternal(language, control, control.GetType().FullName);
                    }
				}

				// With nothing loaded, a single "undefined" language records the designer texts as
				// a starting template.
				if (localization.Languages.Count == 0)
				{
					language = localization.Languages.GetLanguage("undefined");
					foreach (Control control in controls)
                        GenerateLocalizationInternal(language, control, control.GetType().FullName);
				}

				// Сохранение произведенной локализации
				XmlDocument xmlDoc = new XmlDocument();
				SaveLocalization(localization, xmlDoc);
				// The stream is written but not closed. Ownership stays with the caller.
				xmlDoc.Save(stream);

				// Освобождение ресурсов
				foreach (Control control in controls)
					control.Dispose();
			}
			finally
			{
				// Reset in finally so an exception during the walk does not leave this thread in
				// generation mode.
				generationMode = false;
			}
		}

		#endregion Генерация локализации

		#region Методы для работы с файлами локализации

		/// <summary>
		/// Сериализует указанную локализацию.
		/// </summary>
		/// <param name="localization">Локализация, которую следует сериализовать.</param>
		/// <param name="xml">XML-узел в документе локализации, в который следует добавить сериализованные данные.</param>
		private static void SaveLocalization(Localization localization, XmlNode xml)
		{
			// Works both on a whole document and on a node inside one. New elements must be
			// created by the owning document.
			XmlDocument xmlDoc = xml as XmlDocument;
			if (xmlDoc == null)
				xmlDoc = xml.OwnerDocument;

			XmlNode locale = xmlDoc.CreateElement("localization");

			// Сериализация языков
			SortedDictionary<string, LocalizationManager.Language> sortedLanguages = new SortedDictionary<string, LocalizationManager.Language>();
			foreach (LocalizationManager.Language readLanguage in localization.Languages)
				sortedLanguages.Add(readLanguage.Name, readLanguage);

            foreach (LocalizationManager.Language language in sortedLanguages.Values) 
			{
				XmlNode languageNode = xmlDoc.CreateElement("language");
				languageNode.Attributes.Append(xmlDoc.CreateAttribute("name"));
				// Only <language>, <control> and <property> elements are written. Named <string>
				// entries held in Strings are not part of the generated file.
				languageNode.Attributes["name"].Value = language.Name;

				// Сериализация элементов управления для указанного языка
				SortedDictionary<string, LocalizationManager.ControlLocalization> sortedControls = new SortedDictionary<string, LocalizationManager.ControlLocalization>();
				foreach (LocalizationManager.ControlLocalization readLocalization in language.Controls)
					sortedControls.Add(readLocalization.Name, readLocalization);

                foreach (LocalizationManager.ControlLocalization controlLocalization in sortedControls.Values) 
				{
					XmlNode controlNode = xmlDoc.CreateElement("control");
					controlNode.Attributes.Append(xmlDoc.CreateAttribute("name"));
					controlNode.Attributes["name"].Value = controlLocalization.Name;

					// Сериализация свойств для указанного элемента управления
					SortedDictionary<string, LocalizationManager.PropertyLocalization> sortedProperties = new SortedDictionary<string, LocalizationManager.PropertyLocalization>();
					foreach (LocalizationManager.PropertyLocalization readPropertyLocalization in controlLocalization.Properties)
						sortedProperties.Add(readPropertyLocalization.Name, readPropertyLocalization);

					foreach(LocalizationManager.PropertyLocalization propertyLocalization in sortedProperties.Values)
					{
						XmlNode propertyNode = xmlDoc.CreateElement("property");
						propertyNode.Attributes.Append(xmlDoc.CreateAttribute("name"));
						propertyNode.Attributes["name"].Value = propertyLocalization.Name;
						propertyNode.Attributes.Append(xmlDoc.CreateAttribute("value"));
						propertyNode.Attributes["value"].Value = propertyLocalization.Value;

						controlNode.AppendChild(propertyNode);
					}

					languageNode.AppendChild(controlNode);
				}

				locale.AppendChild(languageNode);
			}

			xml.AppendChild(locale);
		}

		/// <summary>
		/// Десериализация документа локализации и добавление локализации в LocalizationManager.
		/// </summary>
		/// <param name="xml">Корневой XML-узел файла локализации.</param>
		private static void LoadLocalizationInternal(XmlNode xml)
		{
			// Only direct children are scanned. Several <localization> elements in one document
			// are all merged.
			foreach (XmlNode localeNode in xml.ChildNodes)
			{
				// The element name is compared ignoring case, but the inner XPath below is
				// case-sensitive.
				if (string.Compare(localeNode.Name, "localization", true) == 0)
				{
					XmlNamespaceManager nsManager = new XmlNamespaceManager(new NameTable());
					// The prefix is bound to whatever namespace the element actually has, which
					// may be none. The same XPath then matches files with and without a default
					// namespace.
					nsManager.AddNamespace("localization", localeNode.NamespaceURI);

					// Десериализация языков
					foreach (XmlNode languageNode in localeNode.SelectNodes("localization:language", nsManager))
					{
						// Loading merges into existing data. A language that is already known, in
						// any case, gets the new entries added to it, and a later file overrides
						// earlier values with the same key.
						LocalizationManager.Language language = localization.Languages.GetLanguage( ReadXmlAttribute(languageNode, "name", true) );

						// Десериализация строк
						foreach (XmlNode stringNode in languageNode.SelectNodes("localization:string", nsManager))
						{
							string stringName = ReadXmlAttribute(stringNode, "name", true);
							string stringValue = ReadXmlAttribute(stringNode, "value", false);
							// A duplicate name overwrites the earlier value instead of failing,
							// because StringLocalizationCollection.Add assigns through the
							// indexer.
							language.Strings.Add(stringName, stringValue);
						}

						// Десериализация элементов управления
						foreach (XmlNode controlNode in languageNode.SelectNodes("localization:control", nsManager))
						{
							// GetControl reuses an existing entry, so properties from several
							// files accumulate under one control path.
							LocalizationManager.ControlLocalization controlLocalization = language.Controls.GetControl(
								ReadXmlAttribute(controlNode, "name", true));

							// Десериализация свойств
							foreach (XmlNode propertyNode in controlNode.SelectNodes("localization:property", nsManager))
							{
								string propertyName = ReadXmlAttribute(propertyNode, "name", true);
								string propertyValue = ReadXmlAttribute(propertyNode, "value", false);
								controlLocalization.Properties.Add(propertyName, propertyValue);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Возвращает значение указанного атрибута указанного XML-элемента.
		/// </summary>
		/// <param name="xmlNode">XML-элемент, из которого следует считать указанный атрибут.</param>
		/// <param name="attributeName">Имя атрибута.</param>
		/// <param name="required">Если true, отсутствие атрибута будет считаться ошибкой, иначе атрибут будет считаться дополнительным.</param>
		/// <returns>Строковое значение указанного атрибута.</returns>
		private static string ReadXmlAttribute(XmlNode xmlNode, string attributeName, bool required)
		{
			// Attribute names are matched case-sensitively by XmlAttributeCollection.
			XmlAttribute xmlAttr = xmlNode.Attributes[attributeName];
			if (xmlAttr == null)
			{
				if (required)
				{
					// The exception propagates to LoadLocalization, which logs it. The rest of
					// that document is then skipped, but everything read before the missing
					// attribute stays loaded.
					throw new Exception(string.Format("Атрибут \"{0}\" элемента \"{1}\" не обнаружен.", attributeName, xmlNode.Name));
				}
				else
					return null;
			}
			else
				return xmlAttr.Value;
		}

		#endregion Методы для работы с файлами локализации

		#region Наложение перевода

		/// <summary>
		/// Накладывает локализацию для указанного языка локализации на указанный элемент управления.
		/// </summary>
		/// <param name="language">Язык локализации, который следует наложить.</param>
		/// <param name="control">Элемент управления, для которого следует наложить локализацию.</param>
		/// <param name="path">Полный путь к элементу управления.</param>
		private static void ApplyLocalization(LocalizationManager.Language language, Control control, string path)
		{
			// The control's own properties are applied before its children, so a child key never
			// depends on the parent being translated.
			ApplyLocalizationToObject(language, control, path);

			// Поочередное наложение локализации на дочерние объекты

			// ListView columns
			if (control is ListView)
			{
				ListView listView = (ListView)control;
				foreach (ColumnHeader header in listView.Columns)
					ApplyLocalizationToObject(language, header, path + ".Columns." + header.DisplayIndex);

				foreach (ListViewGroup group in listView.Groups)
					ApplyLocalizationToObject(language, group, path + ".Groups." + group.Name);
			}
			else
			if (control is DataGridView)
			{
				DataGridView gridView = (DataGridView)control;
				foreach (DataGridViewColumn column in gridView.Columns)
                    ApplyLocalizationToObject(language, column, path + "." + column.Name);
			}
			else
			if (control is ToolStrip)
			{
				ToolStrip toolbar = (ToolStrip)control;
				foreach (ToolStripItem item in toolbar.Items)
                    ApplyLocalizationToObject(language, item, path + "." + item.Name);
			}
			else
			if (control is Wizard)
			{
				Wizard wizard = (Wizard)control;
				// The button panel is applied twice. First the shared "Wizard.Buttons" entries are
				// applied, then entries under this wizard's own path, so a wizard-specific caption
				// overrides the shared one.
				ApplyLocalization(language, wizard.Controls["pnlButtons"], "Wizard.Buttons");
				ApplyLocalization(language, wizard.Controls["pnlButtons"], path);
				// Each page is keyed by its Name under the wizard path. The button panel and pages
				// are handled here instead of through the general Controls walk.
				foreach (WizardPage page in wizard.Pages)
					ApplyLocalization(language, page, path + "." + page.Name);
			}
			else
			{
				if (control is UserControl || control is Form)
				{
					// Компоненты
					FieldInfo componentsFieldInfo = control.GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);
					if (componentsFieldInfo != null)
					{
						IContainer components = componentsFieldInfo.GetValue(control) as IContainer;

						if (components != null)
						{
							foreach (Component component in components.Components)
							{
								if (component is Control)
								{
									Control element = (Control)component;
									// A control found both in components and in Controls is
									// applied twice under the same path. The second pass writes
									// the same values.
									ApplyLocalization(language, element, path + "." + element.Name);
								}
							}
						}
					}
				}

				// Дочерние элементы управления
				foreach (Control element in control.Controls)
	                ApplyLocalization(language, element, path + "." + element.Name);
				
				// Raised after all children are translated, so handlers can read or adjust the
				// finished captions.
				if (control is LocalizableUserControl)
				{
					((LocalizableUserControl) control).FireOnLocalizationApplied();
				}
			}
		}

		/// <summary>
		/// Накладывает локализацию для указанного языка локализации на указанный объект.
		/// </summary>
		/// <param name="language">Язык локализации, который следует наложить.</param>
		/// <param name="obj">Объект, для которого следует наложить локализацию.</param>
		/// <param name="objectName">Полный путь к объекту.</param>
		private static void ApplyLocalizationToObject(LocalizationManager.Language language, object obj, string objectName)
		{
			// Keys are looked up ignoring case. A missing key leaves the object untouched.
			LocalizationManager.ControlLocalization localization = language.Controls[objectName];
			if (localization != null)
			{
				Type type = obj.GetType();

				foreach (LocalizationManager.PropertyLocalization property in localization.Properties)
				{
					// Накладывание локализованного значения
					try
					{
						// Each property is applied in its own try, so one failing property is
						// logged and the rest still get applied.
						ApplyLocalizationToProperty(obj, type, property);
					}
					catch (Exception ex)
					{
						Logger.Warning(string.Format("Ошибка при наложении локализациии ({0}: {1})", objectName, property.Name), ex);
					}
				}
			}
		}

		/// <summary>
		/// Накладывает локализованное значение указанного свойства указанного типа указанного объекта.
		/// </summary>
		/// <param name="obj">Объект, для которого следует наложить локализацию.</param>
		/// <param name="type">Тип объекта.</param>
		/// <param name="property">Локализуемое свойство.</param>
		private static void ApplyLocalizationToProperty(object obj, Type type, LocalizationManager.PropertyLocalization property)
		{
			object value = property.Value;
			string propertyName = property.Name;

			// Values read from XML are strings or null. This only matters if a DBNull ever reaches
			// here.
			if (value is DBNull)
				value = null;

			// Known properties are set directly and return early. Anything else falls through to
			// reflection below.
			if (obj is Control)
			{
				switch (propertyName)
				{
					// Only "Text" is direct for Control. Properties such as "TitleText" on a
					// DockableForm go past this switch to the DockableForm branch further down.
					case "Text" :
						((Control) obj).Text = (string) value;
						return;
				}
			}

			if (obj is ColumnHeader)
			{
				switch (propertyName)
				{
					case "Text" :
						((ColumnHeader) obj).Text = (string) value;
						return;
				}
			}

			if (obj is ListViewGroup)
			{
				switch (propertyName)
				{
					case "Header" :
						((ListViewGroup) obj).Header = (string) value;
						return;
				}
			}

			if (obj is ToolStripItem)
			{
				switch (propertyName)
				{
					case "Text" :
						((ToolStripItem) obj).Text = (string) value;
						return;
					case "ToolTipText" :
						((ToolStripItem) obj).ToolTipText = (string) value;
						return;
				}
			}

			if (obj is DataGridViewColumn)
			{
				switch (propertyName)
				{
					case "HeaderText" :
						((DataGridViewColumn) obj).HeaderText = (string) value;
						return;
					case "ToolTipText" :
						((DataGridViewColumn) obj).ToolTipText = (string) value;
						return;
				}
			}

			if (obj is WizardPage)
			{
				switch (propertyName)
				{
					case "Title":
						((WizardPage)obj).Title = (string)value;
						return;
					case "Description":
						((WizardPage)obj).Description = (string)value;
						return;
				}
			}

			if (obj is DockableForm)
			{
				switch (propertyName)
				{
					case "TitleText":
						((DockableForm)obj).TitleText = (string)value;
						return;
					case "ToolTipText":
						((DockableForm)obj).ToolTipText = (string)value;
						return;
				}
			}

			// Если нет, как такового, для стандартных свойств (как правило, элементов управления), наложение будет произоводиться муторным способом.
			Logger.Trace(string.Format("Наложение локализации посредством рефлексии ({0}.{1})", type.FullName, propertyName));
			// If the type has no public property with this exact name, GetProperty returns null
			// and SetValue throws NullReferenceException. The caller logs that as a warning. The
			// value is a string, so a property of another type fails with an ArgumentException
			// that is logged the same way.
			PropertyInfo propertyInfo = type.GetProperty(propertyName);
			propertyInfo.SetValue(obj, value is DBNull ? null : value, null);
		}

		#endregion

		#region Генерация перевода

		/// <summary>
		/// Генерирует локализацию для указанного языка и указанного элемента управления.
		/// </summary>
		/// <param name="language">Язык локализации, для которого следует сгенерировать локализацию.</param>
		/// <param name="control">Элемент управления, для которого следует сгенерировать локализацию.</param>
		/// <param name="path">Полный путь к элементу управления.</param>
		private static void GenerateLocalizationInternal(LocalizationManager.Language language, Control control, string path)
		{
		    // Generation walks the tree the same way ApplyLocalization does, and builds the same
		    // paths, so a generated key matches the key used on apply.
		    GenerateLocalizationForControl(language, control, path);

            #region Поочередное создание локализации для дочерних объектов

			// ListView columns
			if (control is ListView)
			{
				ListView listView = (ListView)control;
				foreach (ColumnHeader header in listView.Columns)
                    GenerateLocalizationForColumnHeader(language, header, path + ".Columns." + header.DisplayIndex);

				foreach (ListViewGroup group in listView.Groups)
                    GenerateLocalizationForListViewGroup(language, group, path + ".Groups." + group.Name);
			}
			else
			if (control is DataGridView)
			{
				DataGridView gridView = (DataGridView)control;
				foreach (DataGridViewColumn column in gridView.Columns)
                    GenerateLocalizationForColumn(language, column, path + "." + column.Name);
			}
			else
			if (control is ToolStrip)
			{
				ToolStrip toolbar = (ToolStrip)control;
				foreach (ToolStripItem item in toolbar.Items)
                    GenerateLocalizationForToolStripItem(language, item, path + "." + item.Name);
			}
			else
			if (control is Wizard)
			{
				Wizard wizard = (Wizard)control;
				// Unlike apply, generation writes the button panel only under the wizard's own
				// path. No shared "Wizard.Buttons" entries are produced.
				GenerateLocalizationInternal(language, wizard.Controls["pnlButtons"], path);
                foreach (WizardPage page in wizard.Pages)
                    GenerateLocalizationInternal(language, page, path + "." + page.Name);
			}
			else
			{
				if (control is UserControl || control is Form)
				{
					// Компоненты
					FieldInfo componentsFieldInfo = control.GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);
					if (componentsFieldInfo != null)
					{
						IContainer components = componentsFieldInfo.GetValue(control) as IContainer;

						if (components != null)
						{
							foreach (Component component in components.Components)
							{
								if (component is Control)
								{
									Control element = (Control)component;
									GenerateLocalizationInternal(language, element, path + "." + element.Name);
								}
							}
						}
					}
				}

				// Дочерние элементы управления
				foreach (Control element in control.Controls)
				{
				    // A control with GlobalLocalization is keyed by its type name, not its
				    // position. One set of entries is then shared by every window that hosts it,
				    // and the walk continues under that type name.
				    if (element is LocalizableUserControl)
				    {
				        LocalizableUserControl luc = (LocalizableUserControl) element;
				        if (luc.GlobalLocalization)
				        {
				            // localization here is the static field, not a local. The loaded
				            // translations for this language, where it is loaded, are applied
				            // first, so the shared entry keeps the existing translations.
				            if (localization.Languages.Contains(language.Name))
				                LocalizationManager.ApplyLocalization(localization.Languages[language.Name], luc, luc.GetType().FullName);
	                        GenerateLocalizationInternal(language, luc, luc.GetType().FullName);
				            continue;
				        }
				    }
				    GenerateLocalizationInternal(language, element, path + "." + element.Name);
				}
			}

            #endregion Поочередное создание локализации для дочерних объектов
        }

		#region Внутренние статические методы

		/// <summary>
		/// Генерирует локализацию для указанного языка и указанного элемента управления.
		/// </summary>
		/// <param name="language">Язык локализации, для которого следует сгенерировать локализацию.</param>
		/// <param name="control">Элемент управления, для которого следует сгенерировать локализацию.</param>
		/// <param name="controlName">Имя элемента управления.</param>
		private static void GenerateLocalizationForControl(LocalizationManager.Language language, Control control, string controlName)
		{
            // Редактируемые элементы не должны подлежать локализации.
            if (control is TextBoxBase || control.GetType().FullName == "DataDynamics.ActiveReports.Viewer.Viewer")
                return;

            // GetControl creates the entry up front. It is removed again at the end if nothing was
            // recorded, so empty controls leave no element in the file.
            LocalizationManager.ControlLocalization controlLocalization = language.Controls.GetControl(controlName);
			
			// Основные свойства
			if (control.Text != null && control.Text.Length > 0)
				controlLocalization.Properties.Add("Text", control.Text);

			// У Wizard-а две строковые локализации
			if (control is WizardPage)
			{
				WizardPage page = (WizardPage)control;
				// Title and Description are recorded even when they are empty or null.
				controlLocalization.Properties.Add("Title", page.Title);
				controlLocalization.Properties.Add("Description", page.Description);
			}

			// У DockableForm-а две строковые локализации
			if (control is DockableForm)
			{
				DockableForm form = (DockableForm)control;
				// A DockableForm with text can carry "Text", "TitleText" and "ToolTipText"
				// together.
				controlLocalization.Properties.Add("TitleText", form.TitleText);
				controlLocalization.Properties.Add("ToolTipText", form.ToolTipText);
			}

			// Dropping empty entries keeps the template down to the strings that translators need
			// to see.
			if (controlLocalization.Properties.Count == 0)
				language.Controls.Remove(controlName);
		}

		/// <summary>
		/// Генерирует локализацию для указанного языка и указанного заголовка.
		/// </summary>
		/// <param name="language">Язык локализации, для которого следует сгенерировать локализацию.</param>
		/// <param name="header">Заголовок колонки ListView контрола.</param>
		/// <param name="headerName">Имя заголовка.</param>
		private static void GenerateLocalizationForColumnHeader(LocalizationManager.Language language, ColumnHeader header, string headerName)
		{
			// A column with empty text leaves no entry.
			LocalizationManager.ControlLocalization controlLocalization = language.Controls.GetControl(headerName);
			
			// Основные свойства
			if (header.Text != null && header.Text.Length > 0)
				controlLocalization.Properties.Add("Text", header.Text);

			if (controlLocalization.Properties.Count == 0)
				language.Controls.Remove(headerName);
		}

		/// <summary>
		/// Генерирует локализацию для указанного языка и указанной группы в ListView.
		/// </summary>
		/// <param name="language">Язык локализации, для которого следует сгенерировать локализацию.</param>
		/// <param name="group">Группа.</param>
		/// <param name="groupName">Имя заголовка.</param>
		private static void GenerateLocalizationForListViewGroup(LocalizationManager.Language language, ListViewGroup group, string groupName)
		{
            // Unnamed groups are skipped, because their path would end in "Groups." and collide
            // with other unnamed groups.
            if (group.Name == null || group.Name.Length == 0)
                return;

            LocalizationManager.ControlLocalization controlLocalization = language.Controls.GetControl(groupName);

			// Основные свойства
            if (group.Header != null && group.Header.Length > 0)
				controlLocalization.Properties.Add("Header", group.Header);

			if (controlLocalization.Properties.Count == 0)
				language.Controls.Remove(groupName);
		}

		/// <summary>
		/// Генерирует локализацию для указанного языка и указанной колонки.
		/// </summary>
		/// <param name="language">Язык локализации, для которого следует сгенерировать локализацию.</param>
		/// <param name="column">Колонка DataGridView.</param>
		/// <param name="columnName">Имя колонки.</param>
		private static void GenerateLocalizationForColumn(LocalizationManager.Language language, DataGridViewColumn column, string columnName)
		{
			// Header text and tooltip are recorded independently. An entry is kept if either one
			// is non-empty.
			LocalizationManager.ControlLocalization controlLocalization = language.Controls.GetControl(columnName);

			// Основные свойства
			if (column.HeaderText != null && column.HeaderText.Length > 0)
				controlLocalization.Properties.Add("HeaderText", column.HeaderText);

			if (column.ToolTipText != null && column.ToolTipText.Length > 0)
				controlLocalization.Properties.Add("ToolTipText", column.ToolTipText);

			if (controlLocalization.Properties.Count == 0)
				language.Controls.Remove(columnName);
		}

		/// <summary>
		/// Генерирует локализацию для указанного языка и указанного элемента ToolStrip.
		/// </summary>
		/// <param name="language">Язык локализации, для которого следует сгенерировать локализацию.</param>
		/// <param name="item">Элемент ToolStrip.</param>
		/// <param name="itemName">Имя элемента.</param>
		private static void GenerateLocalizationForToolStripItem(LocalizationManager.Language language, ToolStripItem item, string itemName)
		{
			// Only the items directly in Items are visited. Drop-down sub-items of menu items are
			// not walked.
			LocalizationManager.ControlLocalization controlLocalization = language.Controls.GetControl(itemName);

			// Основные свойства
			if (item.Text != null && item.Text.Length > 0)
				controlLocalization.Properties.Add("Text", item.Text);

			if (item.ToolTipText != null && item.ToolTipText.Length > 0)
				controlLocalization.Properties.Add("ToolTipText", item.ToolTipText);

			if (controlLocalization.Properties.Count == 0)
				language.Controls.Remove(itemName);
		}

		#endregion Внутренние статические методы

		#endregion

		#region Устаревшие методы

		/// <summary>
		/// Регистрирует файл локализации.
		/// </summary>
		/// <param name="filePath">Файл локализации.</param>
		[Obsolete("Используйте LocalizationManager.LoadLocalization(string filePath).")]
		public static void RegisterLocalizationFile(string filePath)
		{
            // Behaves exactly like LoadLocalization, including the logging and swallowing of
            // errors.
            LoadLocalization(filePath);
        }

		#endregion Устаревшие методы

		#region Внутренние классы

		/// <summary>
		/// Представляет объект локализации.
		/// </summary>
		private class Localization
		{
			/// <summary>
			/// Язык локализации, который считается активным.
			/// </summary>
			public LocalizationManager.Language CurrentLanguage;

			/// <summary>
			/// Языки локализации.
			/// </summary>
			public readonly LocalizationManager.LanguageCollection Languages = new LanguageCollection();
		}

		/// <summary>
		/// Представляет локализацию для определённого языка.
		/// </summary>
		private class Language
		{
			/// <summary>
			/// Создает новый экземпляр класса Language с указанным именем языка.
			/// </summary>
			/// <param name="name">Имя языка.</param>
			public Language(string name)
			{
				// Name keeps the casing it was first created with. Later lookups in a different
				// case return this same instance.
				this.Name = name;
				this.Controls = new ControlLocalizationCollection(this);
				this.Strings = new StringLocalizationCollection(this);
			}

			#region Свойства

			/// <summary>
			/// Имя языка локализации.
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Локализуемые строки.
			/// </summary>
			public readonly StringLocalizationCollection Strings;

			/// <summary>
			/// Локализуемые элементы управления.
			/// </summary>
			public readonly ControlLocalizationCollection Controls;
			#endregion Свойства
		}

		/// <summary>
		/// Представляет локализацию для определённой строки.
		/// </summary>
		private class StringLocalization
		{
			/// <summary>
			/// Создает новый экземпляр класса StringLocalization с указанными параметрами.
			/// </summary>
			/// <param name="language">Язык, к которому относится локализуемая строка.</param>
			/// <param name="name">Имя локализуемой строки.</param>
			/// <param name="value">Локализованное значение строки.</param>
			public StringLocalization(LocalizationManager.Language language, string name, string value)
			{
				this.Language = language;
				this.Name = name;
				this.Value = value;
			}

			#region Свойства

			/// <summary>
			/// Язык, к которому относится локализуемая строка.
			/// </summary>
			public readonly LocalizationManager.Language Language;

			/// <summary>
			/// Имя локализуемой строки.
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Локализованное значение строки.
			/// </summary>
			public readonly string Value;

			#endregion Свойства
		}

		/// <summary>
		/// Представляет локализацию для определённого элемента управления.
		/// </summary>
		private class ControlLocalization
		{
			/// <summary>
			/// Создает новый экземпляр класса ControlLocalization с указанными параметрами.
			/// </summary>
			/// <param name="language">Язык, к которому относится элемент управления.</param>
			/// <param name="name">Имя локализуемого элемента управления.</param>
			public ControlLocalization(LocalizationManager.Language language, string name)
			{
				this.Language = language;
				this.Name = name;
				this.Properties = new PropertyLocalizationCollection(this);
			}

			#region Свойства

			/// <summary>
			/// Язык, к которому относится локализуемый элемент управления.
			/// </summary>
			public readonly LocalizationManager.Language Language;

			/// <summary>
			/// Имя локализуемого элемента управления.
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Локализуемые свойства элемента управления.
			/// </summary>
			public readonly PropertyLocalizationCollection Properties;

			#endregion Свойства
		}

		/// <summary>
		/// Представляет локализацию для определённого свойства.
		/// </summary>
		private class PropertyLocalization
		{
			/// <summary>
			/// Создает новый экземпляр класса PropertyLocalization с указанными параметрами.
			/// </summary>
			/// <param name="control">Элемент управления, свойство которого является локализуемым.</param>
			/// <param name="name">Имя локализуемого свойства.</param>
			/// <param name="value">Локализованное значение свойства.</param>
			public PropertyLocalization(LocalizationManager.ControlLocalization control, string name, string value)
			{
				this.Control = control;
				this.Name = name;
				this.Value = value;
			}

			#region Свойства

			/// <summary>
			/// Элемент управления, свойство которого является локализуемым.
			/// </summary>
			public readonly LocalizationManager.ControlLocalization Control;

			/// <summary>
			/// Имя локализуемого свойства.
			/// </summary>
			public readonly string Name;

			/// <summary>
			/// Локализованное значение свойства.
			/// </summary>
			public readonly string Value;

			#endregion Свойства
		}

		/// <summary>
		/// Представляет контейнер для объектов Language.
		/// </summary>
		private class LanguageCollection : IEnumerable<LocalizationManager.Language>
		{
			/// <summary>
			/// Возвращает описатель указанного языка.
			/// </summary>
			/// <param name="languageName">Имя языка, описатель которого требуется получить.</param>
			/// <returns>Описатель указанного языка.</returns>
			public LocalizationManager.Language this[string languageName]
			{
				get
				{
					// Hashtable returns null for a missing key, which GetLanguage relies on.
					return (LocalizationManager.Language)this.languages[languageName];
				}
			}

			/// <summary>
			/// Добавляет язык с указанным именем в данный контейнер. Если в контейнере присутствует локализация 
			/// языка с указанным именем, он будет переопределен.
			/// </summary>
			/// <param name="languageName">Имя языка, который следует добавить в данный контейнер.</param>
			/// <returns>Добавленный язык.</returns>
			public LocalizationManager.Language Add(string languageName)
			{
				LocalizationManager.Language language = new Language(languageName);
				// Hashtable.Add throws on a name that already exists in any case. GetLanguage
				// checks first, so it never hits this.
				this.languages.Add(languageName, language);
				return language;
			}

			/// <summary>
			/// Удаляет все языки из данного контейнера.
			/// </summary>
			public void Clear()
			{
				this.languages.Clear();
			}

			/// <summary>
			/// Определяет, содержит ли данный контейнер язык с указанным именем.
			/// </summary>
			/// <param name="languageName">Имя языка, который необходимо проверить.</param>
			/// <returns>Значение true, если данный контейнер содержит язык с указанным именем, в противном случае - значение false.</returns>
			public bool Contains(string languageName)
			{
				return this.languages.ContainsKey(languageName);
			}

			/// <summary>
			/// Возвращает количество языков, содержащихся в данном контейнере.
			/// </summary>
			public int Count
			{
				get
				{
					return this.languages.Count;
				}
			}

			/// <summary>
			/// Возвращает язык с указанным именем. Если язык с указанным именем не существует в данном контейнере, создается 
			/// новый язык.
			/// </summary>
			/// <param name="languageName">Имя языка, описатель которого требуется получить.</param>
			/// <returns>Описатель языка с указанным именем.</returns>
			public LocalizationManager.Language GetLanguage(string languageName)
			{
				// Get-or-create: the result is never null, and an unknown name adds an empty
				// language as a side effect.
				LocalizationManager.Language language = this[languageName];
				if (language == null)
					language = this.Add(languageName);
				return language;
			}

			/// <summary>
			/// Удаляет язык с указанным именем из данного контейнера.
			/// </summary>
			/// <param name="languageName">Имя языка, который необходимо удалить.</param>
			public void Remove(string languageName)
			{
				this.languages.Remove(languageName);
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				// Enumeration yields the stored values in Hashtable order, which is unspecified.
				// Callers that need a stable order sort it themselves, as SaveLocalization does.
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.Language>(this.languages.GetEnumerator());
			}

			public IEnumerator<LocalizationManager.Language> GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.Language>(this.languages.GetEnumerator());
			}

			/// <summary>
			/// Таблица, содержащая языки, находящиеся в данном контейнере.
			/// </summary>
			private Hashtable languages = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Представляет контейнер для объектов LocalizationManager.StringLocalization.
		/// </summary>
		private class StringLocalizationCollection : IEnumerable<LocalizationManager.StringLocalization>
		{
			/// <summary>
			/// Создает экземпляр класса StringLocalizationCollection с указанным родительским контейнером.
			/// </summary>
			/// <param name="language">Родительский контейнер.</param>
			public StringLocalizationCollection(LocalizationManager.Language language)
			{
				this.Language = language;
			}

			/// <summary>
			/// Возвращает описатель указанной локализуемой строки.
			/// </summary>
			/// <param name="stringName">Имя локализуемой строки, описатель которой требуется получить.</param>
			/// <returns>Описатель указанной локализуемой строки.</returns>
			public LocalizationManager.StringLocalization this[string stringName]
			{
				get
				{
					// A missing key yields null, not an exception.
					return (LocalizationManager.StringLocalization)this.strings[stringName];
				}
			}

			/// <summary>
			/// Добавляет локализуемую строку с указанными параметрами в данный контейнер. Если в контейнере присутствует 
			/// локализация строки с указанным именем, она будет переопределена.
			/// </summary>
			/// <param name="stringName">Имя локализуемой строки, которую требуется добавить в данный контейнер.</param>
			/// <param name="value">Локализованное значение строки.</param>
			/// <returns>Добавленная локализуемая строка.</returns>
			public LocalizationManager.StringLocalization Add(string stringName, string value)
			{
				LocalizationManager.StringLocalization stringLocalization = new StringLocalization(this.Language, stringName, value);
				// Assigning through the indexer replaces an existing entry. A duplicate name in a
				// file means the last value wins.
				this.strings[stringName] = stringLocalization;
				return stringLocalization;
			}

			/// <summary>
			/// Удаляет все локализуемые строки из данного контейнера.
			/// </summary>
			public void Clear()
			{
				this.strings.Clear();
			}

			/// <summary>
			/// Определяет, содержит ли данный контейнер локализуемую строку с указанным именем.
			/// </summary>
			/// <param name="stringName">Имя локализуемой строки, наличие которой необходимо проверить.</param>
			/// <returns>Значение true, если данный контейнер содержит локализуемую строку с указанным именем, в противном случае - значение false.</returns>
			public bool Contains(string stringName)
			{
				return this.strings.ContainsKey(stringName);
			}

			/// <summary>
			/// Возвращает количество локализуемых строк, содержащихся в данном контейнере.
			/// </summary>
			public int Count
			{
				get
				{
					return this.strings.Count;
				}
			}

			/// <summary>
			/// Удаляет локализуемую строку с указанным именем из данного контейнера.
			/// </summary>
			/// <param name="stringName">Имя локализуемой строки, которую необходимо удалить.</param>
			public void Remove(string stringName)
			{
				this.strings.Remove(stringName);
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.StringLocalization>(this.strings.GetEnumerator());
			}

			public IEnumerator<LocalizationManager.StringLocalization> GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.StringLocalization>(this.strings.GetEnumerator());
			}

			/// <summary>
			/// Таблица, содержащая локализуемые строки, находящиеся в данном контейнере.
			/// </summary>
			private Hashtable strings = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

			/// <summary>
			/// Контейнер, являющийся родителем для данного контейнера.
			/// </summary>
			public readonly LocalizationManager.Language Language;
		}

		/// <summary>
		/// Представляет контейнер для объектов LocalizationManager.ControlLocalization.
		/// </summary>
		private class ControlLocalizationCollection : IEnumerable<LocalizationManager.ControlLocalization>
		{
			/// <summary>
			/// Создает существующий экземпляр класса ControlLocalizationCollection с указанным родительским контейнером.
			/// </summary>
			/// <param name="language">Родительский контейнер.</param>
			public ControlLocalizationCollection(LocalizationManager.Language language)
			{
				this.Language = language;
			}

			/// <summary>
			/// Возвращает описатель указанного локализуемого элемента управления.
			/// </summary>
			/// <param name="controlName">Имя локализуемого элемента управления, описатель которого требуется получить.</param>
			/// <returns>Описатель указанного локализуемого элемента управления.</returns>
			public LocalizationManager.ControlLocalization this[string controlName]
			{
				get
				{
					return (LocalizationManager.ControlLocalization)this.controls[controlName];
				}
			}

			/// <summary>
			/// Добавляет локализуемый элемент управления с указанными параметрами в данный контейнер. Если в контейнере 
			/// присутствует локализация элемента управления с указанным именем, она будет переопределена.
			/// </summary>
			/// <param name="controlName">Имя локализуемого элемента управления, который требуется добавить в данный контейнер.</param>
			/// <returns>Добавленный локализуемый элемент управления.</returns>
			public LocalizationManager.ControlLocalization Add(string controlName)
			{
				LocalizationManager.ControlLocalization controlLocalization = new ControlLocalization(this.Language, controlName);
				// Unlike strings and properties, Add throws on an existing name. GetControl is the
				// path that avoids that.
				this.controls.Add(controlName, controlLocalization);
				return controlLocalization;
			}

			/// <summary>
			/// Удаляет все локализуемые элементы управления из данного контейнера.
			/// </summary>
			public void Clear()
			{
				this.controls.Clear();
			}

			/// <summary>
			/// Определяет, содержит ли данный контейнер локализуемый элемент управления с указанным именем.
			/// </summary>
			/// <param name="controlName">Имя локализуемого элемента управления, наличие которого необходимо проверить.</param>
			/// <returns>Значение true, если данный контейнер содержит локализуемый элемент управления с указанным именем, в противном случае - значение false.</returns>
			public bool Contains(string controlName)
			{
				return this.controls.ContainsKey(controlName);
			}

			/// <summary>
			/// Возвращает количество локализуемых элементов управления, содержащихся в данном контейнере.
			/// </summary>
			public int Count
			{
				get
				{
					return this.controls.Count;
				}
			}

			/// <summary>
			/// Возвращает описатель локализуемого элемента управления с указанным именем. Если локализуемый элемент управления 
			/// с указанным именем не существует в данном контейнере, создается новый элемент управления.
			/// </summary>
			/// <param name="controlName">Имя локализуемого элемента управления, описатель которого требуется получить.</param>
			/// <returns>Описатель локализуемого элемента управления с указанным именем.</returns>
			public LocalizationManager.ControlLocalization GetControl(string controlName)
			{
				// Get-or-create. Generation code removes the entry again if it stays empty.
				LocalizationManager.ControlLocalization control = this[controlName];
				if (control == null)
					control = Add(controlName);
				return control;
			}

			/// <summary>
			/// Удаляет локализуемый элемент управления с указанным именем из данного контейнера.
			/// </summary>
			/// <param name="controlName">Имя локализуемого элемента управления, который необходимо удалить.</param>
			public void Remove(string controlName)
			{
				this.controls.Remove(controlName);
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.ControlLocalization>(this.controls.GetEnumerator());
			}

			public IEnumerator<LocalizationManager.ControlLocalization> GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.ControlLocalization>(this.controls.GetEnumerator());
			}

			/// <summary>
			/// Таблица, содержащая локализуемые элементы управления, находящиеся в данном контейнере.
			/// </summary>
			private Hashtable controls = new Hashtable(System.StringComparer.InvariantCultureIgnoreCase);

			/// <summary>
			/// Контейнер, являющийся родителем для данного контейнера.
			/// </summary>
			public readonly LocalizationManager.Language Language;
		}

		/// <summary>
		/// Представляет контейнер для объектов LocalizationManager.PropertyLocalization.
		/// </summary>
		private class PropertyLocalizationCollection : IEnumerable<LocalizationManager.PropertyLocalization>
		{
			/// <summary>
			/// Создает новый экземпляр PropertyLocalizationCollection с указанным родительским контейнером.
			/// </summary>
			/// <param name="control">Родительский контейнер.</param>
			public PropertyLocalizationCollection(LocalizationManager.ControlLocalization control)
			{
				this.Control = control;
			}

			/// <summary>
			/// Возвращает описатель указанного локализуемого свойства.
			/// </summary>
			/// <param name="propertyName">Имя локализуемого свойства, описатель которого требуется получить.</param>
			/// <returns>Описатель указанного локализуемого свойства.</returns>
			public LocalizationManager.PropertyLocalization this[string propertyName]
			{
				get
				{
					return (LocalizationManager.PropertyLocalization)this.properties[propertyName];
				}
			}

			/// <summary>
			/// Добавляет локализуемое свойство с указанными параметрами в данный контейнер. Если в контейнере присутствует 
			/// локализация свойства с указанным именем, она будет переопределена.
			/// </summary>
			/// <param name="propertyName">Имя локализуемого свойства, которое требуется добавить в данный контейнер.</param>
			/// <param name="value">Локализованное значение свойства.</param>
			/// <returns>Добавленное локализуемое свойство.</returns>
			public LocalizationManager.PropertyLocalization Add(string propertyName, string value)
			{
				LocalizationManager.PropertyLocalization property = new PropertyLocalization(this.Control, propertyName, value);
				// Assigning through the indexer means the last value wins for a repeated property
				// name in any case.
				this.properties[propertyName] = property;
				return property;
			}

			/// <summary>
			/// Удаляет все локализуемые свойства из данного контейнера.
			/// </summary>
			public void Clear()
			{
				this.properties.Clear();
			}

			/// <summary>
			/// Определяет, содержит ли данный контейнер локализуемое свойство с указанным именем.
			/// </summary>
			/// <param name="propertyName">Имя локализуемого свойства, наличие которого необходимо проверить.</param>
			/// <returns>Значение true, если данный контейнер содержит локализуемое свойство с указанным именем, в противном случае - значение false.</returns>
			public bool Contains(string propertyName)
			{
				return this.properties.ContainsKey(propertyName);
			}

			/// <summary>
			/// Возвращает количество локализуемых свойств, содержащихся в данном контейнере.
			/// </summary>
			public int Count
			{
				get
				{
					return this.properties.Count;
				}
			}

			/// <summary>
			/// Удаляет локализуемое свойство с указанным именем из данного контейнера.
			/// </summary>
			/// <param name="propertyName">Имя локализуемого свойства, которое необходимо удалить.</param>
			public void Remove(string propertyName)
			{
				this.properties.Remove(propertyName);
			}

			System.Collections.IEnumerator IEnumerable.GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.PropertyLocalization>(this.properties.GetEnumerator());
			}

			public IEnumerator<LocalizationManager.PropertyLocalization> GetEnumerator()
			{
				return new LocalizationManager.CollectionEnumerator<LocalizationManager.PropertyLocalization>(this.properties.GetEnumerator());
			}

			/// <summary>
			/// Таблица, содержащая локализуемые свойства, находящиеся в данном контейнере.
			/// </summary>
			private Hashtable properties = new Hashtable(System.StringComparer.InvariantCultureIgnoreCase);

			/// <summary>
			/// Контейнер, являющийся родителем для данного контейнера.
			/// </summary>
			public readonly LocalizationManager.ControlLocalization Control;
		}

		/// <summary>
		/// Перечисляет элементы контейнера.
		/// </summary>
		private class CollectionEnumerator<T> : IEnumerator<T>
		{
			/// <summary>
			/// Создает новый экземпляр класса CollectionEnumerator с указанным родительским счетчиком.
			/// </summary>
			/// <param name="parent">Значение счетчика.</param>
			public CollectionEnumerator(IDictionaryEnumerator parent)
			{
				this.parent = parent;
			}

			/// <summary>
			/// Получает текущий элемент.
			/// </summary>
			public T Current
			{
				// Returns the dictionary value, not the DictionaryEntry, so foreach over a
				// collection yields its items directly. The underlying Hashtable enumerator throws
				// if the table changes during enumeration.
				get { return (T)this.parent.Value; }
			}

			object IEnumerator.Current
			{
				get { return this.parent.Value; }
			}

			/// <summary>
			/// Переходит к следующему элементу.
			/// </summary>
			public bool MoveNext()
			{
				return this.parent.MoveNext();
			}

			/// <summary>
			/// Сбрасывает счетчик.
			/// </summary>
			public void Reset()
			{
				this.parent.Reset();
			}

			/// <summary>
			/// Nothing to release, since the wrapped enumerator holds no resources.
			/// </summary>
			public void Dispose() { }

			/// <summary>
			/// Счетчик.
			/// </summary>
			private System.Collections.IDictionaryEnumerator parent;
		}

		#endregion Внутренние классы
	}
}
