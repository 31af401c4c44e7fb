/*
 * Maps an instruction's Type string to a concrete instruction view. The header, the instruction
 * and the keep-alive flag go unchanged to the chosen view's constructor. Matching uses the
 * lower-cased type, so "Date" and "DATE" both pick the date view.
 */
using System;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers.Base;
using Shared.Views.Instructions;
using Shared.Views.Instructions.Interfaces;

namespace Shared.Ordering.Factories
{
    public class InstructionViewFactory
    {
        public IInstructionView Create(Header header, Instruction instruction, bool keepViewAliveOnDone = false)
        {
            // The view stays null when the type matches no case, so callers get null for an
            // unrecognised type rather than an exception.
            IInstructionView view = null;
            // ToLower uses the current culture. A null Type throws here before any case is tried.
            switch(instruction.Type.ToLower())
            {
                case "date": view = new InstructionDateView(header, instruction, keepViewAliveOnDone); break;
                case "checkbox": view = new InstructionCheckBoxView(header, instruction, keepViewAliveOnDone); break;
                case "button": view = new InstructionButtonView(header, instruction, keepViewAliveOnDone); break;
                case "htmllist": view = new InstructionHtmlListView(header, instruction, keepViewAliveOnDone); break;
                case "list": view = new InstructionListView(header, instruction, keepViewAliveOnDone); break;
                case "listtext": view = new InstructionListTextView(header, instruction, keepViewAliveOnDone); break;
                case "multivalue": view = new InstructionMultiValueView(header, instruction, keepViewAliveOnDone); break;
                case "text": view = new InstructionTextView(header, instruction, keepViewAliveOnDone); break;
                case "memo": view = new InstructionMemoView(header, instruction, keepViewAliveOnDone); break;
                case "viewpdf": view = new InstructionPDFView(header, instruction, keepViewAliveOnDone); break;
                case "message": view = new InstructionMessageView(header, instruction, keepViewAliveOnDone); break;
                case "signature": view = new InstructionSignatureView(header, instruction, keepViewAliveOnDone); break;
                case "customer": view = new InstructionCustomerView(header, instruction, keepViewAliveOnDone); break;
            }
            return view;
        }
    }
}
