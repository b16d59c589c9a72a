/*
 * Plain data classes for one chat completion exchange. A CompletionRequest carries the Message
 * list, the model name, a course ID and optional settings. A CompletionResponse returns Choices
 * that each wrap one Message and a finish reason, along with Citations that point at document
 * chunks and token Usage counts.
 */
using System;
using System.Collections.Generic;

namespace Caffeine.AI.Models
{
    public class Choice
    {
        public Message Message { get; set; }
        public string FinishReason { get; set; }
        public uint Index { get; set; }
    }

    public class Citation
    {
        public string DocumentChunkContents { get; set; }
        public string DocumentName { get; set; }
        public uint DocumentID { get; set; }
    }

    public class CompletionRequest
    {
        /// <summary>
        /// Unlike Stream, this is nullable, so it can be left unset instead of being forced to true
        /// or false.
        /// </summary>
        public bool? ReferenceDocuments { get; set; }
        public bool Stream { get; set; }
        public float? Temperature { get; set; }
        public List<Message> Messages { get; set; }
        public string ChatModel { get; set; }
        public uint CourseID { get; set; }
    }

    public class CompletionResponse
    {
        public string ID { get; set; }
        public string Model { get; set; }
        public string Object { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<Choice> Choices { get; set; }
        public List<Citation> Citations { get; set; }
        public Usage Usage { get; set; }
    }

    public class Message
    {
        public string Content { get; set; }
        public string Role { get; set; } // Must be one of: "system", "assistant" or "user"
    }

    public class Usage
    {
        public uint CompletionTokens { get; set; }
        public uint EmbeddingTokens { get; set; }
        public uint PromptTokens { get; set; }
        /// <summary>
        /// All counters are unsigned, so none of them can hold a negative count.
        /// </summary>
        public uint TotalTokens { get; set; }
    }
}
