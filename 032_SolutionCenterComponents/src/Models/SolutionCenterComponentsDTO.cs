/*
 * Immutable bundle of what a solution dialog needs: the text, title, icon, solution code and
 * button captions, plus the optional registry and user data used to build the solution URL. Every
 * value is set once, by the constructor.
 */
using SolutionCenterComponents.Enums;
using System;

namespace SolutionCenterComponents.Models
{
    public class SolutionCenterComponentsDTO
    {
        public string WindowMessage { get; }
        public string WindowTitle { get; }
        public IconsMessage WindowIcon { get; }
        public string SolutionCode { get; }
        public string DescriptionButtonYes { get; }
        public string DescriptionButtonNo { get; }
        public RegeditDTO Regedit { get; }
        public UserDataDTO UserData { get; }


        /// <summary>
        /// In each default caption, the ampersand makes the next letter the button's Alt-key
        /// shortcut, as in &amp;Sim.
        /// </summary>
        public SolutionCenterComponentsDTO(string windowMessage, string windowTitle, IconsMessage icon, string solutionCode, RegeditDTO regedit, UserDataDTO userData, string descriptionButtonYes = "&Sim", string descriptionButtonNo = "&Não")
        {
            this.WindowMessage = windowMessage;
            this.WindowTitle = windowTitle;
            this.WindowIcon = icon;
            this.SolutionCode = solutionCode;
            this.Regedit = regedit;
            this.UserData = userData;
            this.DescriptionButtonYes = descriptionButtonYes;
            this.DescriptionButtonNo = descriptionButtonNo;

            // The check comes after the assignments, but the throw still leaves the caller without
            // an instance when the code is null or empty.
            if (String.IsNullOrEmpty(solutionCode))
            {
                throw new Exception("Provide a solution code.");
            }
        }
    }
}
