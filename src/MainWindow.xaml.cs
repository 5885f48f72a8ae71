/*
 * Builds an XML CharacterRegions block from the ranges picked by check boxes plus the distinct
 * characters typed into textBox1, shows it in textBox2 and writes character counts to the status
 * label. The shared set ignoreCharacters holds the checked preset ranges, so typed characters they
 * already cover are not emitted again. The set must be rebuilt before generating whenever a check
 * box changes. GenerateRegionElement both formats each region and adds its size to numChars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CharacterRegionGenerator
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Characters skipped when scanning typed text: the checked preset ranges plus '\0', '\n',
        /// '\r' and '\t'.
        /// </summary>
        private HashSet<Char> ignoreCharacters;
        /// <summary>
        /// Total code points over all regions emitted in one generation; reset at its start.
        /// </summary>
        private int          numChars;

        public
        MainWindow()
        {
            InitializeComponent();

            // Must run before any generation, since GenerateCharacterRegions reads
            // ignoreCharacters.
            UpdateIgnoreCharacters();

            textBox1.Focus();
        }

        private void
        GenerateCharacterRegions()
        {
            String str = "    <CharacterRegions>\r\n";

            numChars = 0;

            if(cbLatin.IsChecked.Value)
            {
                str += GenerateRegionElement(' ', '~');     // U+0020 ～ U+007E
            }
            if(cbZenSpace.IsChecked.Value)
            {
                str += GenerateRegionElement('　', '　');   // U+3000
            }
            if(cbHiragana.IsChecked.Value)
            {
                str += GenerateRegionElement('ぁ', 'ゖ');   // U+3041 ～ U+3096
            }
            if(cbHiragana.IsChecked.Value)
            {
                str += GenerateRegionElement('゙', 'ゟ');    // U+3099 ～ U+309F
            }
            if(cbKatakana.IsChecked.Value)
            {
                str += GenerateRegionElement('゠', 'ヿ');     // U+30A0 ～ U+30FF
            }
            if(cbZenkaku.IsChecked.Value)
            {
                str += GenerateRegionElement('！', '･');     // U+FF01 ～ U+FF65
            }

            // Sorting by char code puts consecutive codes next to each other, so the loop below
            // can merge them into runs.
            var characters = textBox1.Text.Distinct()
                                          .Where(c => !ignoreCharacters.Contains(c))
                                          .OrderBy(c => c);

            // '\0' marks "no run yet"; it cannot occur in characters because it is in
            // ignoreCharacters.
            Char beginChar = '\0', endChar = '\0';

            foreach(var c in characters)
            {
                // For input "一丁七" (U+4E00, U+4E01, U+4E03), the loop extends the run through
                // U+4E01. U+4E03 is not U+4E01+1, so it emits 4E00–4E01 and starts a new run.
                if( c != endChar + 1)
                {
                    if(endChar != '\0')
                    {
                        str += GenerateRegionElement(beginChar, endChar);
                    }
                    beginChar = c;
                }
                endChar = c;
            }
            // Emits the last open run; this is skipped when no typed characters remained.
            if(endChar != '\0')
            {
                str += GenerateRegionElement(beginChar, endChar);
            }

            str += "    </CharacterRegions>\r\n";

            textBox2.Text = str;

            // The first figure is the raw text length, counting duplicates, newlines and
            // preset-covered characters. The second is numChars.
            lbStatus.Content = String.Format("全体文字数: {0}文字 使用文字数: {1}文字", 
                                             textBox1.Text.Length,
                                             numChars);
        }

        private String
        GenerateRegionElement(Char startChar, Char endChar)
        {
            // Inclusive count, e.g. ' '..'~' (0x20..0x7E) gives 95.
            int n = endChar - startChar + 1;

            numChars += n;

            // Writes each bound as a four-digit lowercase hex character reference, e.g. 0x3041
            // becomes &#x3041;.
            return String.Format("        <CharacterRegion><Start>&#x{0:x4};</Start>"
                                                         +"<End>&#x{1:x4};</End></CharacterRegion>\r\n",
                                  (int)startChar, (int)endChar);

        }


        private void
        UpdateIgnoreCharacters()
        {
            ignoreCharacters = new HashSet<Char>() {'\0', '\n', '\r', '\t'};

            if(cbLatin.IsChecked.Value)
            {
                AddIgnoreCharacters(' ', '~');  // U+0020 ～ U+007E
            }
            if(cbZenSpace.IsChecked.Value)
            {
                AddIgnoreCharacters('　', '　');  // U+3000
            }
            if(cbHiragana.IsChecked.Value)
            {
                AddIgnoreCharacters('ぁ', 'ゖ'); // U+3041 ～ U+3096
            }
            if(cbHiragana.IsChecked.Value)
            {
                AddIgnoreCharacters('゙', 'ゟ');    // U+3099 ～ U+309F
            }
            if(cbKatakana.IsChecked.Value)
            {
                AddIgnoreCharacters('゠', 'ヿ');  // U+30A0 ～ U+30FF
            }
            if(cbZenkaku.IsChecked.Value)
            {
                AddIgnoreCharacters('！', '･');  // U+FF01 ～ U+FF65
            }
        }
        private void
        AddIgnoreCharacters(Char beginChar, Char endChar)
        {
            // Inclusive loop; it would not terminate if endChar were U+FFFF, since c would wrap.
            for(Char c = beginChar; c <= endChar; c++)
            {
                ignoreCharacters.Add(c);
            }
        }

        private void
        textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips generation if TextChanged fires before textBox2 has been assigned.
            if(textBox2 != null)
                GenerateCharacterRegions();
        }

        private void
        Button_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(textBox2.Text);
        }

        private void
        checkBox_Click(object sender, RoutedEventArgs e)
        {
            // ignoreCharacters is null until the constructor has built it.
            if(ignoreCharacters != null)
            {
                // Rebuilds the set first, so that newly checked ranges are dropped from the typed
                // runs and unchecked ones are counted again.
                UpdateIgnoreCharacters();
                GenerateCharacterRegions();
            }
        }
    }
}
