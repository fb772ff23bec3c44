/*
 * Evaluates one configured condition for the current email and returns whether it holds.
 * RunSpecific fills placeholders in both sides from the fields of
 * EmailProcessor.email_being_processed and logs a readable form of the test to OutputHandler.
 * Depending on the condition it compares the texts or their float values, then logs whether the
 * condition was met. CheckAndFixNullPropertiesSpecific turns missing sides into empty strings
 * before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

using p = EmailParserBackend.Static;
using EmailParserBackend.Static;


namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContractAttribute]
    public class ActionBifurcator : Action
    {
        /// <summary>
        /// Text conditions compare the resolved strings; IsGreaterThan through IsLessOrEquealThan
        /// compare float values; ContainsAnything ignores the right side.
        /// </summary>
        [Serializable]
        public enum BifurcatorCondition { IsEqual, IsDifferent, IsGreaterThan, IsLessThan, IsGreaterOrEqualThan, IsLessOrEquealThan, ContainsCaseSensitive, ContainsCaseInsensitive, ContainsAnything, MatchesRegExp }
        [DataMemberAttribute]
        public string left_side { get; set; } = "";
        [DataMemberAttribute]
        public string right_side {get; set; } = "";
        [DataMemberAttribute]
        public BifurcatorCondition condition { get; set; }

        
       
        /// <summary>
        /// Property initializers do not run when DataContractSerializer creates the object, so both
        /// sides can arrive null and are reset here.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific() 
        {
             if (left_side == null)
                left_side = "";

             if (right_side == null)
                right_side = "";
        }

        protected override bool RunSpecific()
        {
            bool iftrue;

            string ls = ReplacePlaceHoldersWithFieldValues(this.left_side, p.EmailProcessor.email_being_processed.fields);
            string rs = ReplacePlaceHoldersWithFieldValues(this.right_side, p.EmailProcessor.email_being_processed.fields);

            // Texts over 100 characters are logged as their first 99 plus an ellipsis; the
            // comparisons still use the full strings.
            string ls_show = ls.Length > 100 ? ls.Substring(0, 99) + @"…" : ls;
            string rs_show = rs.Length > 100 ? rs.Substring(0, 99) + @"…" : rs;
            

            float ils;

            // A side that float.Parse rejects under the current culture counts as 0, so with left
            // 'abc' and right '-1', IsGreaterThan holds because 0 > -1.
            try
            {
                ils = float.Parse(ls);
            }
            catch
            {
                ils = 0;
            }

            float irs;
            try
            {
                 irs = float.Parse(rs);
            }
            catch
            {
                irs=0;
            }

            // Se hacen comprobación de condicionales
            switch (this.condition)
            {
                case BifurcatorCondition.IsEqual:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ls_show + " ]  es igual al texto  [ " + rs_show + " ]", p.OutputHandler.MessageType.general, null);
                    // Ordinal, case-sensitive comparison of the full strings, so '1.0' and '1' are
                    // not equal here.
                    iftrue = ls.Equals(rs);
                    break;

                case BifurcatorCondition.IsDifferent:
                    p.OutputHandler.SendMessage("Si el texto  [ " +ls_show +" ]  no es igual al texto  [ " + rs_show +" ]", p.OutputHandler.MessageType.general, null);
                    iftrue = !ls.Equals(rs);
                    break;

                case BifurcatorCondition.IsGreaterThan:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ils.ToString() + " ]  es mayor que el número  [ " + irs.ToString() + " ]", p.OutputHandler.MessageType.general, null);
                    iftrue = ils > irs;
                    break;

                case BifurcatorCondition.IsLessThan:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ils.ToString() + " ]  es menor que el número  [ " + irs.ToString() + " ]", p.OutputHandler.MessageType.general, null);
                    iftrue = ils < irs;
                    break;

                case BifurcatorCondition.IsGreaterOrEqualThan:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ils.ToString() + " ]  es mayor o igual que el número  [ " + irs.ToString() + " ]", p.OutputHandler.MessageType.general, null);
                    iftrue = ils >= irs;
                    break;

                case BifurcatorCondition.IsLessOrEquealThan:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ils.ToString() + " ]  es menor o igual que el número  [ " + irs.ToString() + " ]", p.OutputHandler.MessageType.general, null);
                    iftrue = ils <= irs;
                    break;

                case BifurcatorCondition.ContainsCaseSensitive:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ls_show + " ]  Contiene el texto -CASE SENSITIVE-  [ " + rs_show + " ]", p.OutputHandler.MessageType.general, null);
                    iftrue = ls.Contains(rs);
                    break;
                
                case BifurcatorCondition.ContainsCaseInsensitive:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ls_show + " ]  Contiene el texto -CASE INSENSITIVE-  [ " + rs_show + " ]", p.OutputHandler.MessageType.general, null);
                    // Both sides are lowered with the current culture before the substring test.
                    iftrue = ls.ToLower().Contains(rs.ToLower());
                    break;
                
                case BifurcatorCondition.ContainsAnything:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ls_show + " ]  Contiene alguna palabra", p.OutputHandler.MessageType.general, null);
                    // Met whenever the resolved left side is non-empty, even if it is only spaces.
                    iftrue = ls.Length > 0;
                    break;

                case BifurcatorCondition.MatchesRegExp:
                    p.OutputHandler.SendMessage("Si el texto  [ " + ls_show + " ]  Coincide con la expresiòn regular  [ " + rs_show, p.OutputHandler.MessageType.general, null);
                    // The right side is used as a regex, wrapped so it must match the whole left
                    // text: pattern a.c matches abc but not xabc.
                    Regex filter = new Regex(@"^(?:" + rs + ")$");
                    iftrue = filter.IsMatch(ls);
                    break;

                default:
                    // Any value outside the listed conditions counts as met.
                    iftrue = true;
                    break;
            }

            // Se logea el Bifurcador
            if (iftrue)
            {
                p.OutputHandler.SendMessage("CONDICIÓN  ->  CUMPLIDA", p.OutputHandler.MessageType.general, null);
            }
            else
            {
                p.OutputHandler.SendMessage("CONDICIÓN  ->  NO CUMPLIDA", p.OutputHandler.MessageType.general, null);
            }

            // The caller of RunSpecific receives the condition result, unlike ActionAccess and
            // ActionAttachmentSaver, whose RunSpecific returns true when it completes.
            return iftrue;
        }

 

        public override List<String> ActionGetAddedFields()
        {
            // Adds no fields; it only reads them.
            return new List<string>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }

    }
}
