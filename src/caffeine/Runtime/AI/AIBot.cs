using System.Collections.Generic;
using UnityEngine;

namespace Caffeine.Runtime.AI
{
    /// <summary>
    /// A chat turn; Role keeps the plain role string.
    /// </summary>
    public struct ChatMessage
    {
        public string Role { get; set; }     // "system", "user", or "assistant"
        public string Content { get; set; }  // The message text
    }


    /// <summary>
    /// Keeps a conversation whose first message is the prompt, sent as a user message.
    /// </summary>
    public class AIBot : ScriptableObject
    {
        public string chatPrompt;
        private List<ChatMessage> messages = new List<ChatMessage>();

        /// <summary>
        /// Initializes the chatbot with the prompt as its first user message.
        /// </summary>
        /// <param name="prompt">Prompt that starts the conversation</param>
        public void InitializeBot(string prompt)
        {
            // Replaces any earlier history, so calling it again restarts the conversation.
            chatPrompt = prompt;
            // Start the conversation with the prompt as a user message
            messages = new List<ChatMessage>
        {
            new ChatMessage
            {
                Role = "user",
                Content = chatPrompt
            }
        };
        }

        /// <summary>
        /// Makes sure the conversation is initialized and returns a placeholder answer.
        /// </summary>
        /// <param name="userInput">User's input message</param>
        /// <returns>The placeholder answer</returns>
        public string AskQuestion(string userInput)
        {
            // Start the conversation if it has not been started yet
            if (messages.Count == 0)
                InitializeBot(chatPrompt);
            // Always returns this fixed text; userInput is never stored or sent.
            return "nothing";
        }
    }
}
