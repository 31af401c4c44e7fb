/*
 * Maps an option's Type string to a concrete option view for one item. The item, the option, the
 * keep-alive flag and tile visibility go to the chosen view's constructor. Matching is
 * case-insensitive through ToLower.
 */
using System;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Helpers;
using Shared.ServiceInterfaces;
using Shared.Setup;
using Shared.Views.Instructions;
using Shared.Views.Options;
using Shared.Views.Options.Interfaces;

namespace Shared.Ordering.Factories
{
    public class OptionViewFactory
    {
        /// <summary>
        /// isTileVisible defaults to true, but keepViewAliveOnDone has no default here, unlike in
        /// the instruction factory.
        /// </summary>
        public IOptionView Create(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible = true)
        {
            // The view stays null for any type without a constructing case, so callers must handle
            // a null result.
            IOptionView view = null;
            switch (option.Type.ToLower())
            {
                case "date": view = new OptionDateView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "checkbox": view = new OptionCheckBoxView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "list": view = new OptionListView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "listtext": view = new OptionListTextView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "listqty": view = new OptionListQtyView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "text": view = new OptionTextView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "viewpdf": view = new OptionPDFView(item, option, keepViewAliveOnDone, isTileVisible); break;
                case "message": view = new OptionMessageView(item, option, keepViewAliveOnDone, isTileVisible); break;
                // "printtag" and "photocap" match a case but build nothing, so they return null
                // just as an unrecognised type does.
                case "printtag": break;
                case "photocap": break;
            }
            return view;
        }
    }
}
